/*
 * Stand-in for the Windows CE calls of 004_javax (the Java ME library) that are not windows or
 * drawing: coredll.dll's events and waits, performance counter, process exit, system parameters,
 * soft input panel and IME; aygshell.dll's SHInitExtraControls; and the device-side Interop.dll's
 * tray hook, phone ids, contact fields, folders, buffer encryption and power notification thread.
 * - Events live in this process: a named event is shared by every CreateEventW/OpenEventW of that
 *   name until its last handle is closed.
 * - Settings: WINCE_PLATFORM (SPI_GETPLATFORMTYPE, "PocketPC" when unset), WINCE_OEM_INFO
 *   (SPI_GETOEMINFO), WINCE_IMEI, WINCE_IMSI (unset: the phone gives none), WINCE_TRACKWHEEL (1: the
 *   device has one), WINCE_SCREEN_WIDTH/HEIGHT (where the input panel sits, 240x320 when unset),
 *   WINCE_FOLDER_APPDATA and WINCE_FOLDER_PICTURES (the device's folders when unset).
 * - Logged to WINCE_LOG: TerminateProcess, ShellExecLink, SipShowIM.
 * - The contact calls act on the Pocket Outlook stand-in's contact (WinCE.Native.ContactFields in
 *   DeviceStubs); the contact pointer is the contact's Item handle.
 * The DllImports declare no CharSet (except SystemParametersInfoW), so text arrives as UTF-8 char*.
 */
#define _GNU_SOURCE
#include "wince.h"

#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define CONTACTS "WinCE.Native.ContactFields"

/* ---- aygshell / Interop.dll shell hooks ---- */

/* The shell's extra controls (the soft-key menu bar and the rest) are what this library's forms use. */
WINCE_EXPORT BOOL SHInitExtraControls(void)
{
	return TRUE;
}

/* On the device this hooks the taskbar so the IME icon changes reach hWndNotify. There is no
   taskbar and no IME here, so no such message is ever sent. */
WINCE_EXPORT void SubclassTray(void *hWndNotify, int imeIconUpdatedMsg, int imeIconsBitmapRecievedMsg)
{
	(void) hWndNotify;
	(void) imeIconUpdatedMsg;
	(void) imeIconsBitmapRecievedMsg;
}

WINCE_EXPORT void UnsubclassTray(void)
{
}

/* No IME icon can be had: 0 bytes written, result 0 (no image). */
WINCE_EXPORT int RequestImeImage(uint8_t *destPic, int bkgColor, int txtColor, int nDestSize, int32_t *pWritten)
{
	(void) destPic;
	(void) bkgColor;
	(void) txtColor;
	(void) nDestSize;
	if (pWritten != NULL)
		*pWritten = 0;
	return 0;
}

/* ---- phone ids ---- */

static int copy_setting(const char *name, char *buf, int capacity)
{
	const char *v = wince_env(name, "");
	if (buf == NULL || capacity <= 0)
		return 0;
	snprintf(buf, (size_t) capacity, "%s", v);
	return (int) strlen(buf);
}

/* The IMEI / IMSI of the phone: the text of WINCE_IMEI / WINCE_IMSI, empty when unset. */
WINCE_EXPORT int getIMEI(char *imei, int capacity)
{
	return copy_setting("WINCE_IMEI", imei, capacity);
}

WINCE_EXPORT int getIMSI(char *imsi, int capacity)
{
	return copy_setting("WINCE_IMSI", imsi, capacity);
}

/* ---- contact fields (on the Pocket Outlook stand-in's contact) ---- */

static int contact_call(const char *method, int nargs, void **args)
{
	int32_t r = 0;
	wince_managed_call(CONTACTS, method, nargs, args, &r, sizeof r);
	return r;
}

WINCE_EXPORT void clearWebPage(void *id)
{
	intptr_t item = (intptr_t) id;
	void *args[] = { &item };
	contact_call("ClearWebPage", 1, args);
}

/* The web page into webPage (capacity bytes) and its length; -1 when there is none; the size
   needed when it does not fit. */
WINCE_EXPORT int getWebPage(void *id, char *webPage, int capacity)
{
	intptr_t item = (intptr_t) id, buf = (intptr_t) webPage;
	int32_t cap = capacity;
	void *args[] = { &item, &buf, &cap };
	int32_t r = -1;
	wince_managed_call(CONTACTS, "GetWebPage", 3, args, &r, sizeof r);
	return r;
}

WINCE_EXPORT void setWebPage(void *id, const char *newWebPage)
{
	intptr_t item = (intptr_t) id, text = (intptr_t) newWebPage;
	void *args[] = { &item, &text };
	contact_call("SetWebPage", 2, args);
}

WINCE_EXPORT void clearBirthday(void *id)
{
	intptr_t item = (intptr_t) id;
	void *args[] = { &item };
	contact_call("ClearBirthday", 1, args);
}

WINCE_EXPORT void clearAnniversary(void *id)
{
	intptr_t item = (intptr_t) id;
	void *args[] = { &item };
	contact_call("ClearAnniversary", 1, args);
}

/* ---- events and waits ---- */

#define WAIT_OBJECT_0 0x00000000u
#define WAIT_TIMEOUT 0x00000102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define EVENT_PULSE 1
#define EVENT_RESET 2
#define EVENT_SET 3
#define EVENT_MAGIC 0x45564E54

struct event {
	uint32_t magic;
	int refs;
	int manual;
	int signaled;
	unsigned pulse_gen;
	int pulse_tokens;
	char *name;
	struct event *next;
};

/* One lock and one condition for every event, so a wait on several events is one wait. */
static pthread_mutex_t ev_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t ev_cond = PTHREAD_COND_INITIALIZER;
static struct event *events;

static struct event *find_named(const char *name)
{
	for (struct event *e = events; e != NULL; e = e->next)
		if (e->name != NULL && strcmp(e->name, name) == 0)
			return e;
	return NULL;
}

static struct event *as_event(void *h)
{
	for (struct event *e = events; e != NULL; e = e->next)
		if ((void *) e == h && e->magic == EVENT_MAGIC)
			return e;
	return NULL;
}

/* A named event that exists already is opened (its settings stay as they were). */
WINCE_EXPORT void *CreateEventW(void *secAttrs, int bManualReset, int bInitialState, const char *name)
{
	(void) secAttrs;
	pthread_mutex_lock(&ev_lock);
	struct event *e = (name != NULL && *name != '\0') ? find_named(name) : NULL;
	if (e != NULL) {
		e->refs++;
	} else if ((e = calloc(1, sizeof *e)) != NULL) {
		e->magic = EVENT_MAGIC;
		e->refs = 1;
		e->manual = bManualReset != 0;
		e->signaled = bInitialState != 0;
		e->name = (name != NULL && *name != '\0') ? strdup(name) : NULL;
		e->next = events;
		events = e;
	}
	pthread_mutex_unlock(&ev_lock);
	return e;
}

/* NULL when no event has that name. */
WINCE_EXPORT void *OpenEventW(DWORD dwDesiredAccess, int bInheritHandle, const char *name)
{
	(void) dwDesiredAccess;
	(void) bInheritHandle;
	if (name == NULL)
		return NULL;
	pthread_mutex_lock(&ev_lock);
	struct event *e = find_named(name);
	if (e != NULL)
		e->refs++;
	pthread_mutex_unlock(&ev_lock);
	return e;
}

WINCE_EXPORT BOOL EventModify(void *hEvent, int flag)
{
	pthread_mutex_lock(&ev_lock);
	struct event *e = as_event(hEvent);
	if (e != NULL) {
		if (flag == EVENT_SET) {
			e->signaled = 1;
		} else if (flag == EVENT_RESET) {
			e->signaled = 0;
		} else if (flag == EVENT_PULSE) {
			/* Releases the waiters of this moment (one of them for an auto-reset event) and
			   leaves the event unsignaled. */
			e->signaled = 0;
			e->pulse_gen++;
			e->pulse_tokens = e->manual ? 0 : 1;
		}
		pthread_cond_broadcast(&ev_cond);
	}
	pthread_mutex_unlock(&ev_lock);
	return e != NULL && flag >= EVENT_PULSE && flag <= EVENT_SET;
}

/* The last handle of an event frees it. */
WINCE_EXPORT BOOL CloseHandle(void *hObject)
{
	pthread_mutex_lock(&ev_lock);
	struct event *e = as_event(hObject);
	if (e != NULL && --e->refs == 0) {
		for (struct event **p = &events; *p != NULL; p = &(*p)->next) {
			if (*p == e) {
				*p = e->next;
				break;
			}
		}
		e->magic = 0;
		free(e->name);
		free(e);
	}
	pthread_mutex_unlock(&ev_lock);
	return e != NULL;
}

/* Takes the event when it is signaled (or pulsed since gen); call with ev_lock held. */
static int take(struct event *e, unsigned gen)
{
	if (e->signaled) {
		if (!e->manual)
			e->signaled = 0;
		return 1;
	}
	if (e->pulse_gen != gen && (e->manual || e->pulse_tokens > 0)) {
		if (!e->manual)
			e->pulse_tokens--;
		return 1;
	}
	return 0;
}

static DWORD wait_events(DWORD n, void **handles, DWORD ms)
{
	struct timespec until;
	clock_gettime(CLOCK_REALTIME, &until);
	until.tv_sec += ms / 1000;
	until.tv_nsec += (long) (ms % 1000) * 1000000L;
	if (until.tv_nsec >= 1000000000L) {
		until.tv_sec++;
		until.tv_nsec -= 1000000000L;
	}
	unsigned gens[64];
	if (n == 0 || n > 64)
		return WAIT_FAILED;
	pthread_mutex_lock(&ev_lock);
	for (DWORD i = 0; i < n; i++) {
		struct event *e = as_event(handles[i]);
		if (e == NULL) {
			pthread_mutex_unlock(&ev_lock);
			return WAIT_FAILED;
		}
		gens[i] = e->pulse_gen;
	}
	DWORD result = WAIT_TIMEOUT;
	for (;;) {
		for (DWORD i = 0; i < n && result == WAIT_TIMEOUT; i++) {
			struct event *e = as_event(handles[i]);
			if (e == NULL)
				result = WAIT_FAILED;
			else if (take(e, gens[i]))
				result = WAIT_OBJECT_0 + i;
		}
		if (result != WAIT_TIMEOUT || ms == 0)
			break;
		int rc = ms == INFINITE ? pthread_cond_wait(&ev_cond, &ev_lock)
			: pthread_cond_timedwait(&ev_cond, &ev_lock, &until);
		if (rc == ETIMEDOUT)
			break;
	}
	pthread_mutex_unlock(&ev_lock);
	return result;
}

WINCE_EXPORT DWORD WaitForSingleObject(void *hHandle, DWORD dwMilliseconds)
{
	return wait_events(1, &hHandle, dwMilliseconds);
}

/* As on Windows CE, bWaitAll must be FALSE: the first signaled handle ends the wait. */
WINCE_EXPORT DWORD WaitForMultipleObjects(DWORD nCount, void **lpHandles, BOOL bWaitAll, DWORD dwMilliseconds)
{
	return bWaitAll ? WAIT_FAILED : wait_events(nCount, lpHandles, dwMilliseconds);
}

/* On the device this thread watches power notifications and tells the timers after a resume.
   There are no power notifications here: it waits for its stop event and ends. */
WINCE_EXPORT DWORD PowerNotificationThread(void *hStopNotifyEvent)
{
	WaitForSingleObject(hStopNotifyEvent, INFINITE);
	return 0;
}

/* ---- timing, process ---- */

/* The counter runs in microseconds. */
WINCE_EXPORT BOOL QueryPerformanceFrequency(int64_t *lpFrequency)
{
	if (lpFrequency == NULL)
		return FALSE;
	*lpFrequency = 1000000;
	return TRUE;
}

WINCE_EXPORT BOOL QueryPerformanceCounter(int64_t *lpPerformanceCount)
{
	struct timespec now;
	if (lpPerformanceCount == NULL)
		return FALSE;
	clock_gettime(CLOCK_MONOTONIC, &now);
	*lpPerformanceCount = (int64_t) now.tv_sec * 1000000 + now.tv_nsec / 1000;
	return TRUE;
}

/* The module handle of the program (hModule NULL) or of the library named. */
WINCE_EXPORT void *GetModuleHandle(void *zero)
{
	(void) zero;
	return dlopen(NULL, RTLD_LAZY | RTLD_NOLOAD);
}

/* GetCurrentProcess() is 0x42 on Windows CE: that handle ends this process with uExitCode; no
   other process can be ended from here. */
WINCE_EXPORT BOOL TerminateProcess(DWORD handle, int uExitCode)
{
	if (handle != 0x42)
		return FALSE;
	wince_log("TerminateProcess %d", uExitCode);
	fflush(NULL);
	_exit(uExitCode);
}

/* ---- system parameters ---- */

#define SPI_GETPLATFORMTYPE 257
#define SPI_GETOEMINFO 258

/* The string actions only (CharSet.Unicode: pvParam is a WCHAR buffer of uiParam characters). */
WINCE_EXPORT BOOL SystemParametersInfoW(DWORD uiAction, DWORD uiParam, WCHAR *pvParam, DWORD fWinIni)
{
	(void) fWinIni;
	const char *text;
	if (uiAction == SPI_GETPLATFORMTYPE)
		text = wince_env("WINCE_PLATFORM", "PocketPC");
	else if (uiAction == SPI_GETOEMINFO)
		text = wince_env("WINCE_OEM_INFO", NULL);
	else
		return FALSE;
	if (text == NULL || pvParam == NULL || uiParam == 0)
		return FALSE;
	wince_utf8_to_u16(text, pvParam, uiParam);
	return TRUE;
}

WINCE_EXPORT int HasTrackWheel(void)
{
	return (int) wince_env_int("WINCE_TRACKWHEEL", 0);
}

/* ---- soft input panel and IME ---- */

#define SIPF_ON 0x00000001

typedef struct {
	int32_t left, top, right, bottom;
} CE_RECT;

typedef struct {
	DWORD cbSize;
	DWORD fdwFlags;
	CE_RECT rcVisibleDesktop;
	CE_RECT rcSipRect;
	DWORD dwImDataSize;
	int32_t pvImData;
} SIPINFO;

static int sip_on;
static int sip_top = -1;
/* The panel's height on a QVGA device, above the 26-pixel menu bar. */
#define SIP_HEIGHT 80
#define MENU_HEIGHT 26

WINCE_EXPORT BOOL SipShowIM(DWORD dwFlag)
{
	sip_on = (dwFlag & SIPF_ON) != 0;
	wince_log("SipShowIM %u", (unsigned) dwFlag);
	return TRUE;
}

static void sip_rect(CE_RECT *r, CE_RECT *desk)
{
	int w = (int) wince_env_int("WINCE_SCREEN_WIDTH", 240);
	int h = (int) wince_env_int("WINCE_SCREEN_HEIGHT", 320);
	int top = sip_top >= 0 ? sip_top : h - MENU_HEIGHT - SIP_HEIGHT;
	r->left = 0;
	r->top = top;
	r->right = w;
	r->bottom = top + SIP_HEIGHT;
	desk->left = 0;
	desk->top = 0;
	desk->right = w;
	desk->bottom = sip_on ? top : h - MENU_HEIGHT;
}

WINCE_EXPORT BOOL SipGetInfo(SIPINFO *info)
{
	if (info == NULL || info->cbSize < sizeof(SIPINFO))
		return FALSE;
	info->fdwFlags = sip_on ? SIPF_ON : 0;
	sip_rect(&info->rcSipRect, &info->rcVisibleDesktop);
	info->dwImDataSize = 0;
	info->pvImData = 0;
	return TRUE;
}

WINCE_EXPORT void SetSipPosition(int32_t top)
{
	sip_top = top;
}

/* One input context for every window. */
static int imm_open;

WINCE_EXPORT void *ImmGetContext(void *hWnd)
{
	return hWnd != NULL ? (void *) &imm_open : NULL;
}

WINCE_EXPORT void *ImmReleaseContext(void *hWnd, void *hIMC)
{
	(void) hWnd;
	return hIMC;
}

WINCE_EXPORT BOOL ImmSetOpenStatus(void *hIMC, BOOL flag)
{
	if (hIMC != (void *) &imm_open)
		return FALSE;
	imm_open = flag != 0;
	return TRUE;
}

/* No IME here takes private escapes: 0 (not supported). */
WINCE_EXPORT DWORD ImmEscape(void *hKL, void *hIMC, DWORD uEscape, void *lpData)
{
	(void) hKL;
	(void) hIMC;
	(void) uEscape;
	(void) lpData;
	return 0;
}

/* The numeric/spell input switch of the device's keypad: nothing to switch on a PC keyboard. */
WINCE_EXPORT void SetNumericInput(int bNumeric)
{
	(void) bNumeric;
}

/* The device's own edit style for widgets: nothing to style here. */
WINCE_EXPORT void SetTWWidjetStyleEdit(BOOL bSet)
{
	(void) bSet;
}

/* ---- folders ---- */

static int copy_folder(const char *setting, const char *device_path, char *buf, int capacity)
{
	if (buf == NULL || capacity <= 0)
		return 0;
	snprintf(buf, (size_t) capacity, "%s", wince_env(setting, device_path));
	return (int) strlen(buf);
}

WINCE_EXPORT int getAppDataFolder(char *folder, int capacity)
{
	return copy_folder("WINCE_FOLDER_APPDATA", "\\Application Data", folder, capacity);
}

WINCE_EXPORT int getPictureFoldersString(char *folders, int capacity)
{
	/* the folder list the client reads: file:/// folders, comma-separated */
	return copy_folder("WINCE_FOLDER_PICTURES", "file:///My Documents/My Pictures/", folders, capacity);
}

/* ---- buffer encryption ---- */

/* The device protects the buffer with a key of its own. No such key exists here: the data are
   kept as they are, in place (result 1) or copied into dest (result 0; 2 when dest is too small,
   szDest then gives the size needed). */
static int keep_buffer(const uint8_t *src, int szSrc, uint8_t *dest, int32_t *szDest, BOOL bTryWriteToSrc)
{
	if (bTryWriteToSrc)
		return 1;
	if (dest == NULL || szDest == NULL || *szDest < szSrc) {
		if (szDest != NULL)
			*szDest = szSrc;
		return 2;
	}
	memcpy(dest, src, (size_t) szSrc);
	*szDest = szSrc;
	return 0;
}

WINCE_EXPORT int EncryptBuffer(uint8_t *src, int szSrc, uint8_t *dest, int32_t *szDest, BOOL bTryWriteToSrc)
{
	return keep_buffer(src, szSrc, dest, szDest, bTryWriteToSrc);
}

WINCE_EXPORT int DecryptBuffer(uint8_t *src, int szSrc, uint8_t *dest, int32_t *szDest, BOOL bTryWriteToSrc)
{
	return keep_buffer(src, szSrc, dest, szDest, bTryWriteToSrc);
}

/* ---- links ---- */

/* The device opens the link in its browser; recorded here. */
WINCE_EXPORT void ShellExecLink(void *hwnd, const char *cmdLine)
{
	(void) hwnd;
	wince_log("ShellExecLink %s", cmdLine != NULL ? cmdLine : "");
}

/* Focus-window messages go back to the shell (Back/Escape handling): no shell here. */
WINCE_EXPORT void SHSendBackToFocusWindow(DWORD uMsg, DWORD wp, int lp)
{
	(void) uMsg;
	(void) wp;
	(void) lp;
}

WINCE_EXPORT void SHSendBackToFocusWindowEx(DWORD uMsg, DWORD wp, int lp)
{
	(void) uMsg;
	(void) wp;
	(void) lp;
}

/* The device's native edit tweaks (arrow keys to the display's window, native edit support in a
   form): the managed edit here needs none of them. */
WINCE_EXPORT int MakeWindowSendArrowsToHwnd(void *hWnd, void *hNotify, DWORD msg)
{
	(void) hWnd;
	(void) hNotify;
	(void) msg;
	return 1;
}

WINCE_EXPORT void MakeFormSupportNativeEdit(void *hForm)
{
	(void) hForm;
}
