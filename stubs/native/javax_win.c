/*
 * Stand-in for the window calls of 004_javax (the Java ME library) on a Windows CE device:
 * coredll.dll's GetFocus, SetFocus, GetCapture, GetParent, IsWindow, InvalidateRect, UpdateWindow,
 * MoveWindow, ShowWindow, GetWindowRect, FindWindowW, PostMessage, SendMessage, GetWindowText,
 * SetWindowText, GetWindowTextLengthW, CreateWindowExW; aygshell.dll's SHFindMenuBar,
 * SHFullScreen, SHSetNavBarText; the device-side Interop.dll's SubclassDisplay and
 * IsWindowDisplayed. The windows are the Windows Forms controls of this process: the calls are
 * forwarded to WinCE.Native.Windows in DeviceStubs, which says how handles map to controls.
 * Text arrives as UTF-8 char* (no CharSet).
 */
#include "wince.h"

#define WINDOWS "WinCE.Native.Windows"

static intptr_t call_ptr(const char *method, int nargs, void **args)
{
	intptr_t r = 0;
	wince_managed_call(WINDOWS, method, nargs, args, &r, sizeof r);
	return r;
}

static int32_t call_int(const char *method, int nargs, void **args)
{
	int32_t r = 0;
	wince_managed_call(WINDOWS, method, nargs, args, &r, sizeof r);
	return r;
}

WINCE_EXPORT void *GetFocus(void)
{
	return (void *) call_ptr("GetFocus", 0, NULL);
}

/* Returns the window that had focus before. */
WINCE_EXPORT void *SetFocus(void *hWnd)
{
	intptr_t h = (intptr_t) hWnd;
	void *args[] = { &h };
	return (void *) call_ptr("SetFocus", 1, args);
}

WINCE_EXPORT void *GetCapture(void)
{
	return (void *) call_ptr("GetCapture", 0, NULL);
}

WINCE_EXPORT void *GetParent(void *hWnd)
{
	intptr_t h = (intptr_t) hWnd;
	void *args[] = { &h };
	return (void *) call_ptr("GetParent", 1, args);
}

WINCE_EXPORT BOOL IsWindow(void *hWnd)
{
	intptr_t h = (intptr_t) hWnd;
	void *args[] = { &h };
	return call_int("IsWindow", 1, args);
}

WINCE_EXPORT BOOL IsWindowDisplayed(void *hWnd)
{
	intptr_t h = (intptr_t) hWnd;
	void *args[] = { &h };
	return call_int("IsWindowDisplayed", 1, args);
}

WINCE_EXPORT BOOL InvalidateRect(void *hWnd, const void *lpRect, BOOL bErase)
{
	intptr_t h = (intptr_t) hWnd, r = (intptr_t) lpRect;
	int32_t erase = bErase;
	void *args[] = { &h, &r, &erase };
	return call_int("InvalidateRect", 3, args);
}

WINCE_EXPORT BOOL UpdateWindow(void *hWnd)
{
	intptr_t h = (intptr_t) hWnd;
	void *args[] = { &h };
	return call_int("UpdateWindow", 1, args);
}

WINCE_EXPORT BOOL MoveWindow(void *hWnd, int X, int Y, int nWidth, int nHeight, BOOL bRepaint)
{
	intptr_t h = (intptr_t) hWnd;
	int32_t x = X, y = Y, w = nWidth, ht = nHeight, repaint = bRepaint;
	void *args[] = { &h, &x, &y, &w, &ht, &repaint };
	return call_int("MoveWindow", 6, args);
}

WINCE_EXPORT BOOL ShowWindow(void *hWnd, int nCmdShow)
{
	intptr_t h = (intptr_t) hWnd;
	int32_t cmd = nCmdShow;
	void *args[] = { &h, &cmd };
	return call_int("ShowWindow", 2, args);
}

/* lpRect: left, top, right, bottom (4 ints). */
WINCE_EXPORT BOOL GetWindowRect(void *hWnd, int32_t *lpRect)
{
	intptr_t h = (intptr_t) hWnd, r = (intptr_t) lpRect;
	void *args[] = { &h, &r };
	return call_int("GetWindowRect", 2, args);
}

/* The windows asked for by class are the device shell's (taskbar, input panel button): there are
   none here. */
WINCE_EXPORT void *FindWindowW(const WCHAR *lpClassName, const WCHAR *lpWindowName)
{
	(void) lpClassName;
	(void) lpWindowName;
	return NULL;
}

WINCE_EXPORT BOOL PostMessage(void *hWnd, int msg, DWORD wParam, DWORD lParam)
{
	intptr_t h = (intptr_t) hWnd;
	int32_t m = msg, w = (int32_t) wParam, l = (int32_t) lParam;
	void *args[] = { &h, &m, &w, &l };
	return call_int("PostMessage", 4, args);
}

WINCE_EXPORT DWORD SendMessage(void *hWnd, int msg, DWORD wParam, DWORD lParam)
{
	intptr_t h = (intptr_t) hWnd;
	int32_t m = msg, w = (int32_t) wParam, l = (int32_t) lParam;
	void *args[] = { &h, &m, &w, &l };
	return (DWORD) call_int("SendMessage", 4, args);
}

WINCE_EXPORT int GetWindowText(void *hWnd, char *lpString, int nMaxCount)
{
	intptr_t h = (intptr_t) hWnd, buf = (intptr_t) lpString;
	int32_t max = nMaxCount;
	void *args[] = { &h, &buf, &max };
	return call_int("GetWindowText", 3, args);
}

WINCE_EXPORT int GetWindowTextLengthW(void *hWnd)
{
	intptr_t h = (intptr_t) hWnd;
	void *args[] = { &h };
	return call_int("GetWindowTextLength", 1, args);
}

WINCE_EXPORT BOOL SetWindowText(void *hWnd, const char *lpString)
{
	intptr_t h = (intptr_t) hWnd, text = (intptr_t) lpString;
	void *args[] = { &h, &text };
	return call_int("SetWindowText", 2, args);
}

WINCE_EXPORT void *CreateWindowExW(int dwExStyle, const char *lpClassName, const char *lpWindowName,
	int dwStyle, int x, int y, int nWidth, int nHeight, void *hWndParent, void *hMenu,
	void *hInstance, void *lpParam)
{
	(void) hMenu;
	(void) hInstance;
	(void) lpParam;
	intptr_t cls = (intptr_t) lpClassName, name = (intptr_t) lpWindowName, parent = (intptr_t) hWndParent;
	int32_t ex = dwExStyle, style = dwStyle, px = x, py = y, w = nWidth, h = nHeight;
	void *args[] = { &ex, &cls, &name, &style, &px, &py, &w, &h, &parent };
	return (void *) call_ptr("CreateWindow", 9, args);
}

/* The device's hook posts its messages to _notifyWnd. Only the paint message has a source here
   (the form's Paint); there is no screen rotation, input panel, track wheel or power resume, and
   keys reach the form directly. */
WINCE_EXPORT void SubclassDisplay(void *hForm, void *notifyWnd, int resolutionChangeMsg,
	int sipStateChangeMsg, int trackWheelClickMsg, int trackWheelLongHoldMsg, int keyPressMsg,
	int wakeUpMsg, int onPaintMsg)
{
	(void) resolutionChangeMsg;
	(void) sipStateChangeMsg;
	(void) trackWheelClickMsg;
	(void) trackWheelLongHoldMsg;
	(void) keyPressMsg;
	(void) wakeUpMsg;
	intptr_t h = (intptr_t) hForm, notify = (intptr_t) notifyWnd;
	int32_t paint = onPaintMsg;
	void *args[] = { &h, &notify, &paint };
	wince_managed_call(WINDOWS, "SubclassDisplay", 3, args, NULL, 0);
}

/* The menu bar of a form is part of the form here, not a window of the shell. */
WINCE_EXPORT void *SHFindMenuBar(void *hWnd)
{
	(void) hWnd;
	return NULL;
}

/* There is no taskbar, input panel button or start icon to hide or show here; the form is
   already shown without a frame. */
WINCE_EXPORT BOOL SHFullScreen(void *hwndRequester, DWORD dwState)
{
	(void) dwState;
	return hwndRequester != NULL;
}

/* The navigation bar shows the window's title: it becomes the form's title. */
WINCE_EXPORT void SHSetNavBarText(void *hWnd, const char *text)
{
	SetWindowText(hWnd, text);
}
