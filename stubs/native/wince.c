/*
 * Stand-in for the Windows CE system DLLs (coredll.dll, aygshell.dll, Interop.dll) under Mono:
 * the shared helpers declared in wince.h (the WINCE_LOG call log, WINCE_* settings, UTF-16
 * strings, and forwarding to static methods in the managed DeviceStubs assembly through the
 * Mono embedding API).
 */
#define _GNU_SOURCE
#include "wince.h"

#include <dlfcn.h>
#include <limits.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

static pthread_mutex_t log_lock = PTHREAD_MUTEX_INITIALIZER;

void wince_log(const char *fmt, ...)
{
	const char *path = getenv("WINCE_LOG");
	if (path == NULL || *path == '\0')
		return;
	char line[4096];
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(line, sizeof line, fmt, ap);
	va_end(ap);
	pthread_mutex_lock(&log_lock);
	FILE *f = fopen(path, "a");
	if (f != NULL) {
		flock(fileno(f), LOCK_EX);
		fprintf(f, "%s\n", line);
		fflush(f);
		flock(fileno(f), LOCK_UN);
		fclose(f);
	}
	pthread_mutex_unlock(&log_lock);
}

const char *wince_env(const char *name, const char *def)
{
	const char *v = getenv(name);
	return (v != NULL && *v != '\0') ? v : def;
}

long wince_env_int(const char *name, long def)
{
	const char *v = wince_env(name, NULL);
	if (v == NULL)
		return def;
	char *end;
	long n = strtol(v, &end, 0);
	return end == v ? def : n;
}

size_t wince_u16len(const WCHAR *s)
{
	size_t n = 0;
	while (s[n] != 0)
		n++;
	return n;
}

char *wince_u16_to_utf8(const WCHAR *s)
{
	if (s == NULL)
		return NULL;
	size_t len = wince_u16len(s);
	char *out = malloc(len * 3 + 1), *p = out;
	if (out == NULL)
		return NULL;
	for (size_t i = 0; i < len; i++) {
		uint32_t c = s[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
			c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
			i++;
		}
		if (c < 0x80) {
			*p++ = (char) c;
		} else if (c < 0x800) {
			*p++ = (char) (0xC0 | (c >> 6));
			*p++ = (char) (0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			*p++ = (char) (0xE0 | (c >> 12));
			*p++ = (char) (0x80 | ((c >> 6) & 0x3F));
			*p++ = (char) (0x80 | (c & 0x3F));
		} else {
			*p++ = (char) (0xF0 | (c >> 18));
			*p++ = (char) (0x80 | ((c >> 12) & 0x3F));
			*p++ = (char) (0x80 | ((c >> 6) & 0x3F));
			*p++ = (char) (0x80 | (c & 0x3F));
		}
	}
	*p = '\0';
	return out;
}

size_t wince_utf8_to_u16(const char *src, WCHAR *dst, size_t max)
{
	const unsigned char *s = (const unsigned char *) src;
	size_t n = 0;
	while (*s != 0 && n + 1 < max) {
		uint32_t c = *s++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		if (more > 0)
			c &= 0x3F >> more;
		for (; more > 0 && (*s & 0xC0) == 0x80; more--)
			c = (c << 6) | (*s++ & 0x3F);
		if (c >= 0x10000) {
			if (n + 2 >= max)
				break;
			c -= 0x10000;
			dst[n++] = (WCHAR) (0xD800 + (c >> 10));
			dst[n++] = (WCHAR) (0xDC00 + (c & 0x3FF));
		} else {
			dst[n++] = (WCHAR) c;
		}
	}
	dst[n] = 0;
	return n;
}

/* ---- forwarding to managed code through the Mono embedding API ---- */

static struct {
	void *(*domain_get)(void);
	void *(*get_root_domain)(void);
	void *(*thread_attach)(void *domain);
	void *(*enter_gc_unsafe)(void **stackdata);
	void (*exit_gc_unsafe)(void *cookie, void **stackdata);
	void *(*domain_assembly_open)(void *domain, const char *name);
	void *(*assembly_load_with_partial_name)(const char *name, int *status);
	void *(*assembly_get_image)(void *assembly);
	void *(*class_from_name)(void *image, const char *name_space, const char *name);
	void *(*class_get_method_from_name)(void *klass, const char *name, int param_count);
	void *(*runtime_invoke)(void *method, void *obj, void **params, void **exc);
	char *(*string_to_utf8)(void *string);
	void *(*object_to_string)(void *obj, void **exc);
	void *(*object_unbox)(void *obj);
	void (*free)(void *p);
} mono;
static int mono_ok;
static pthread_once_t mono_once = PTHREAD_ONCE_INIT;

#define MONO_SYM(field, name) \
	if ((*(void **) &mono.field = dlsym(RTLD_DEFAULT, name)) == NULL) { \
		fprintf(stderr, "wince: %s not found; not running under Mono?\n", name); \
		return; \
	}

static void mono_init(void)
{
	MONO_SYM(domain_get, "mono_domain_get");
	MONO_SYM(get_root_domain, "mono_get_root_domain");
	MONO_SYM(thread_attach, "mono_thread_attach");
	MONO_SYM(enter_gc_unsafe, "mono_threads_enter_gc_unsafe_region");
	MONO_SYM(exit_gc_unsafe, "mono_threads_exit_gc_unsafe_region");
	MONO_SYM(domain_assembly_open, "mono_domain_assembly_open");
	MONO_SYM(assembly_load_with_partial_name, "mono_assembly_load_with_partial_name");
	MONO_SYM(assembly_get_image, "mono_assembly_get_image");
	MONO_SYM(class_from_name, "mono_class_from_name");
	MONO_SYM(class_get_method_from_name, "mono_class_get_method_from_name");
	MONO_SYM(runtime_invoke, "mono_runtime_invoke");
	MONO_SYM(string_to_utf8, "mono_string_to_utf8");
	MONO_SYM(object_to_string, "mono_object_to_string");
	MONO_SYM(object_unbox, "mono_object_unbox");
	MONO_SYM(free, "mono_free");
	mono_ok = 1;
}

static void *device_stubs_image(void *domain)
{
	/* Already loaded, or found in the application's folder. */
	void *assembly = mono.assembly_load_with_partial_name("DeviceStubs", NULL);
	if (assembly == NULL) {
		/* Else the copy beside this library. */
		Dl_info info;
		char path[PATH_MAX];
		if (dladdr((void *) &device_stubs_image, &info) && info.dli_fname != NULL) {
			snprintf(path, sizeof path, "%s", info.dli_fname);
			char *slash = strrchr(path, '/');
			if (slash != NULL) {
				snprintf(slash + 1, sizeof path - (size_t) (slash + 1 - path), "DeviceStubs.dll");
				if (access(path, R_OK) == 0)
					assembly = mono.domain_assembly_open(domain, path);
			}
		}
	}
	if (assembly == NULL) {
		fprintf(stderr, "wince: DeviceStubs.dll not found\n");
		return NULL;
	}
	return mono.assembly_get_image(assembly);
}

static int invoke(void *domain, const char *type_name, const char *method, int nargs, void **args,
	void *result, size_t result_size)
{
	void *image = device_stubs_image(domain);
	if (image == NULL)
		return 0;
	char ns[512];
	const char *dot = strrchr(type_name, '.');
	const char *name = type_name;
	ns[0] = '\0';
	if (dot != NULL) {
		snprintf(ns, sizeof ns, "%.*s", (int) (dot - type_name), type_name);
		name = dot + 1;
	}
	void *klass = mono.class_from_name(image, ns, name);
	void *m = klass != NULL ? mono.class_get_method_from_name(klass, method, nargs) : NULL;
	if (m == NULL) {
		fprintf(stderr, "wince: %s.%s/%d not found in DeviceStubs\n", type_name, method, nargs);
		return 0;
	}
	void *exc = NULL;
	void *ret = mono.runtime_invoke(m, NULL, args, &exc);
	if (exc != NULL) {
		void *exc2 = NULL;
		void *text = mono.object_to_string(exc, &exc2);
		char *utf8 = (text != NULL && exc2 == NULL) ? mono.string_to_utf8(text) : NULL;
		fprintf(stderr, "wince: %s.%s threw %s\n", type_name, method, utf8 != NULL ? utf8 : "an exception");
		if (utf8 != NULL)
			mono.free(utf8);
		return 0;
	}
	if (result != NULL && ret != NULL)
		memcpy(result, mono.object_unbox(ret), result_size);
	return 1;
}

int wince_managed_call(const char *type_name, const char *method, int nargs, void **args,
	void *result, size_t result_size)
{
	pthread_once(&mono_once, mono_init);
	if (!mono_ok)
		return 0;
	void *domain = mono.domain_get();
	if (domain == NULL) {
		domain = mono.get_root_domain();
		mono.thread_attach(domain);
	}
	/* A P/Invoke runs GC-safe, where the collector may not see this frame; managed objects are
	   only touched inside a GC-unsafe region. */
	void *stackdata = NULL;
	void *cookie = mono.enter_gc_unsafe(&stackdata);
	int ok = invoke(domain, type_name, method, nargs, args, result, result_size);
	mono.exit_gc_unsafe(cookie, &stackdata);
	return ok;
}
