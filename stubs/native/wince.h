/*
 * Stand-in for the Windows CE system DLLs (coredll.dll, aygshell.dll and the device-side
 * Interop.dll) under Mono: shared helpers for the C files in stubs/native/.
 *
 * All the .c files in stubs/native/ are built by gcc into one libwince.so (root Directory.Build.targets,
 * for projects that set <WinCEStub>true</WinCEStub>); Mono dllmap entries in the assembly's
 * .config map every spelling of those DLL names to it.
 *
 * - Device state that the code reads comes from settings: environment variables WINCE_<WHAT>.
 * - Calls the device would act on are recorded, one line each ("FunctionName arg1 arg2..."),
 *   appended to the file named by WINCE_LOG.
 * - What needs .NET (drawing, images, icons, text) forwards to a static method of a class in
 *   the managed DeviceStubs assembly (stubs/DeviceStubs) through the Mono embedding API, which the
 *   mono executable exports; nothing is added to the calling program.
 * - Windows wide strings are 16-bit UTF-16 (uint16_t here); a DllImport without
 *   CharSet=Unicode passes a string as UTF-8 char* under Mono.
 */
#ifndef WINCE_H
#define WINCE_H

#include <stddef.h>
#include <stdint.h>

#define WINCE_EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
#ifndef TRUE
#define TRUE 1
#define FALSE 0
#endif

/* Appends one line (fmt, printf style, no newline needed) to the file named by WINCE_LOG;
   does nothing when WINCE_LOG is not set. */
void wince_log(const char *fmt, ...) __attribute__((format(printf, 1, 2)));

/* The value of the environment variable `name` (e.g. "WINCE_BATTERY_CURRENT"), or def when it
   is not set or empty. */
const char *wince_env(const char *name, const char *def);
/* The same read as a number (decimal, 0x hex, or leading 0 octal; may be negative). */
long wince_env_int(const char *name, long def);

/* UTF-16 helpers. wince_u16_to_utf8 returns a malloc'd string (free it); NULL gives NULL.
   wince_utf8_to_u16 copies at most max-1 characters and always terminates (max > 0). */
size_t wince_u16len(const WCHAR *s);
char *wince_u16_to_utf8(const WCHAR *s);
size_t wince_utf8_to_u16(const char *src, WCHAR *dst, size_t max);

/*
 * Forwarding to managed code in DeviceStubs.dll (loaded by name, else from beside libwince.so).
 *
 * wince_managed_call("Namespace.Class", "Method", nargs, args, result, result_size) invokes the
 * static method with that name and number of parameters, in the caller's AppDomain. Parameters
 * are value types only: args[i] points to the value (int32_t for int, intptr_t for IntPtr,
 * int32_t for an int used as a flag). Pass a string as an IntPtr to the C text and read it in C#
 * with Marshal.PtrToStringAnsi (UTF-8 under Mono) or Marshal.PtrToStringUni (WCHAR*); let the
 * method write text back into a buffer the C code passes as an IntPtr. The return value (a value
 * type) is copied into result (result_size bytes; result may be NULL for void). No managed object
 * reference ever reaches C, so the garbage collector may move objects freely.
 * Returns 1 when the method ran; 0 when Mono, DeviceStubs, the type or the method is missing, or
 * the method threw (written to stderr); result is then left as it was.
 */
int wince_managed_call(const char *type_name, const char *method, int nargs, void **args,
	void *result, size_t result_size);

#endif
