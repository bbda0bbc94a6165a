/*
 * Stand-in for the drawing functions of the Windows CE coredll.dll (GDI: device contexts,
 * bitmaps, pens, brushes, fonts, clip regions, lines, shapes, text) and of the device-side
 * Interop.dll (images: decode, cut, draw with alpha, ARGB data; text drawn into a bitmap; the
 * application's fonts; thumbnails) as 004_javax calls them.
 * The handles and the drawing live in managed code, DeviceStubs' WinCE.Native.Gdi (Gdi.cs,
 * GdiImages.cs), drawn with System.Drawing; each function here passes its arguments on.
 * Strings arrive as UTF-8 char* (the DllImports declare no CharSet); a len argument counts
 * UTF-16 characters.
 */
#include "wince.h"

#include <string.h>

#define GDI "WinCE.Native.Gdi"

typedef intptr_t HANDLE_T;

typedef struct {
	int32_t left, top, right, bottom;
} RECT_T;

/* As Win32Interop.PAINTSTRUCT marshals it (bool as a 4-byte BOOL). */
typedef struct {
	HANDLE_T hdc;
	BOOL fErase;
	RECT_T rcPaint;
	BOOL fRestore;
	BOOL fIncUpdate;
	int32_t reserved[8];
} PAINTSTRUCT_T;

static HANDLE_T call_handle(const char *method, int nargs, void **args)
{
	HANDLE_T result = 0;
	wince_managed_call(GDI, method, nargs, args, &result, sizeof result);
	return result;
}

static int32_t call_int(const char *method, int nargs, void **args, int32_t fail)
{
	int32_t result = fail;
	wince_managed_call(GDI, method, nargs, args, &result, sizeof result);
	return result;
}

#define P(x) ((intptr_t) (x))

/* ---- coredll: device contexts and objects ---- */

WINCE_EXPORT HANDLE_T GetDC(HANDLE_T hWnd)
{
	void *args[] = { &hWnd };
	return call_handle("GetDC", 1, args);
}

WINCE_EXPORT int32_t ReleaseDC(HANDLE_T hWnd, HANDLE_T hdc)
{
	void *args[] = { &hWnd, &hdc };
	return call_int("ReleaseDC", 2, args, 0);
}

WINCE_EXPORT HANDLE_T BeginPaint(HANDLE_T hwnd, PAINTSTRUCT_T *ps)
{
	memset(ps, 0, sizeof *ps);
	intptr_t rect = P(&ps->rcPaint);
	void *args[] = { &hwnd, &rect };
	ps->hdc = call_handle("BeginPaint", 2, args);
	return ps->hdc;
}

WINCE_EXPORT BOOL EndPaint(HANDLE_T hwnd, PAINTSTRUCT_T *ps)
{
	HANDLE_T hdc = ps->hdc;
	void *args[] = { &hwnd, &hdc };
	return call_int("EndPaint", 2, args, 0);
}

WINCE_EXPORT HANDLE_T CreateCompatibleDC(HANDLE_T hdc)
{
	void *args[] = { &hdc };
	return call_handle("CreateCompatibleDC", 1, args);
}

WINCE_EXPORT HANDLE_T CreateCompatibleBitmap(HANDLE_T hdc, int32_t width, int32_t height)
{
	void *args[] = { &hdc, &width, &height };
	return call_handle("CreateCompatibleBitmap", 3, args);
}

WINCE_EXPORT HANDLE_T CreatePen(int32_t style, int32_t width, int32_t color)
{
	void *args[] = { &style, &width, &color };
	return call_handle("CreatePen", 3, args);
}

WINCE_EXPORT HANDLE_T CreateSolidBrush(int32_t color)
{
	void *args[] = { &color };
	return call_handle("CreateSolidBrush", 1, args);
}

WINCE_EXPORT HANDLE_T CreateRectRgn(int32_t left, int32_t top, int32_t right, int32_t bottom)
{
	void *args[] = { &left, &top, &right, &bottom };
	return call_handle("CreateRectRgn", 4, args);
}

WINCE_EXPORT HANDLE_T SelectObject(HANDLE_T hdc, HANDLE_T obj)
{
	void *args[] = { &hdc, &obj };
	return call_handle("SelectObject", 2, args);
}

WINCE_EXPORT BOOL DeleteObject(HANDLE_T obj)
{
	void *args[] = { &obj };
	return call_int("DeleteObject", 1, args, 0);
}

WINCE_EXPORT BOOL DeleteDC(HANDLE_T hdc)
{
	void *args[] = { &hdc };
	return call_int("DeleteDC", 1, args, 0);
}

WINCE_EXPORT int32_t SelectClipRgn(HANDLE_T hdc, HANDLE_T rgn)
{
	void *args[] = { &hdc, &rgn };
	return call_int("SelectClipRgn", 2, args, 0);
}

/* ---- coredll: drawing ---- */

WINCE_EXPORT int32_t FillRect(HANDLE_T hdc, const RECT_T *rect, HANDLE_T brush)
{
	intptr_t r = P(rect);
	void *args[] = { &hdc, &r, &brush };
	return call_int("FillRect", 3, args, 0);
}

WINCE_EXPORT BOOL Polygon(HANDLE_T hdc, const int32_t *points, int32_t count)
{
	intptr_t p = P(points);
	void *args[] = { &hdc, &p, &count };
	return call_int("Polygon", 3, args, 0);
}

WINCE_EXPORT BOOL Polyline(HANDLE_T hdc, const int32_t *points, int32_t count)
{
	intptr_t p = P(points);
	void *args[] = { &hdc, &p, &count };
	return call_int("Polyline", 3, args, 0);
}

WINCE_EXPORT BOOL MoveToEx(HANDLE_T hdc, int32_t x, int32_t y, int32_t *old)
{
	intptr_t p = P(old);
	void *args[] = { &hdc, &x, &y, &p };
	return call_int("MoveToEx", 4, args, 0);
}

WINCE_EXPORT BOOL LineTo(HANDLE_T hdc, int32_t x, int32_t y)
{
	void *args[] = { &hdc, &x, &y };
	return call_int("LineTo", 3, args, 0);
}

WINCE_EXPORT int32_t SetPixel(HANDLE_T hdc, int32_t x, int32_t y, int32_t color)
{
	void *args[] = { &hdc, &x, &y, &color };
	return call_int("SetPixel", 4, args, -1);
}

WINCE_EXPORT BOOL Ellipse(HANDLE_T hdc, int32_t left, int32_t top, int32_t right, int32_t bottom)
{
	void *args[] = { &hdc, &left, &top, &right, &bottom };
	return call_int("Ellipse", 5, args, 0);
}

WINCE_EXPORT int32_t BitBlt(HANDLE_T hdcDest, int32_t x, int32_t y, int32_t width, int32_t height,
	HANDLE_T hdcSrc, int32_t xSrc, int32_t ySrc, uint32_t rop)
{
	int32_t r = (int32_t) rop;
	void *args[] = { &hdcDest, &x, &y, &width, &height, &hdcSrc, &xSrc, &ySrc, &r };
	return call_int("BitBlt", 9, args, 0);
}

/* ---- coredll: text ---- */

WINCE_EXPORT int32_t SetTextColor(HANDLE_T hdc, int32_t color)
{
	void *args[] = { &hdc, &color };
	return call_int("SetTextColor", 2, args, -1);
}

WINCE_EXPORT int32_t SetBkMode(HANDLE_T hdc, int32_t mode)
{
	void *args[] = { &hdc, &mode };
	return call_int("SetBkMode", 2, args, 0);
}

WINCE_EXPORT int32_t DrawText(HANDLE_T hdc, const char *text, int32_t len, RECT_T *rect, int32_t flags)
{
	intptr_t t = P(text), r = P(rect);
	void *args[] = { &hdc, &t, &len, &r, &flags };
	return call_int("DrawText", 5, args, 0);
}

WINCE_EXPORT BOOL GetTextExtentExPoint(HANDLE_T hdc, const char *text, int32_t len, int32_t maxExtent,
	int32_t *fit, int32_t *extents, int32_t *size)
{
	intptr_t t = P(text), f = P(fit), e = P(extents), s = P(size);
	void *args[] = { &hdc, &t, &len, &maxExtent, &f, &e, &s };
	return call_int("GetTextExtentExPoint", 7, args, 0);
}

/* ---- Interop.dll: fonts and images ---- */

WINCE_EXPORT HANDLE_T CreateAppFont(const char *name, BOOL bold, int32_t size)
{
	intptr_t n = P(name);
	int32_t b = bold != 0;
	void *args[] = { &n, &b, &size };
	return call_handle("CreateAppFont", 3, args);
}

WINCE_EXPORT HANDLE_T CreateEmptyImage(int32_t width, int32_t height)
{
	void *args[] = { &width, &height };
	return call_handle("CreateEmptyImage", 2, args);
}

WINCE_EXPORT HANDLE_T CreateImageFromBuffer(const uint8_t *data, int32_t len, int32_t *width, int32_t *height)
{
	intptr_t d = P(data), w = P(width), h = P(height);
	void *args[] = { &d, &len, &w, &h };
	return call_handle("CreateImageFromBuffer", 4, args);
}

WINCE_EXPORT HANDLE_T CreateImageFromRGB(const int32_t *rgb, int32_t width, int32_t height)
{
	intptr_t p = P(rgb);
	void *args[] = { &p, &width, &height };
	return call_handle("CreateImageFromRGB", 3, args);
}

WINCE_EXPORT HANDLE_T CopyRegion(HANDLE_T image, int32_t x, int32_t y, int32_t width, int32_t height)
{
	void *args[] = { &image, &x, &y, &width, &height };
	return call_handle("CopyRegion", 5, args);
}

WINCE_EXPORT HANDLE_T GetImageFromHbitmap(HANDLE_T bitmap, int32_t x, int32_t y, int32_t width, int32_t height)
{
	void *args[] = { &bitmap, &x, &y, &width, &height };
	return call_handle("GetImageFromHbitmap", 5, args);
}

WINCE_EXPORT BOOL ReleaseImage(HANDLE_T image)
{
	void *args[] = { &image };
	return call_int("ReleaseImage", 1, args, 0);
}

WINCE_EXPORT BOOL DrawImage(HANDLE_T hdc, HANDLE_T image, int32_t x, int32_t y, int32_t width, int32_t height)
{
	void *args[] = { &hdc, &image, &x, &y, &width, &height };
	return call_int("DrawImage", 6, args, 0);
}

WINCE_EXPORT BOOL DrawImageAlpha(HANDLE_T hdc, HANDLE_T image, int32_t x, int32_t y, int32_t width,
	int32_t height, int32_t alpha)
{
	void *args[] = { &hdc, &image, &x, &y, &width, &height, &alpha };
	return call_int("DrawImageAlpha", 7, args, 0);
}

WINCE_EXPORT BOOL DrawRegion(HANDLE_T hdc, HANDLE_T image, int32_t x, int32_t y, int32_t width,
	int32_t height, int32_t srcX, int32_t srcY, int32_t srcWidth, int32_t srcHeight)
{
	void *args[] = { &hdc, &image, &x, &y, &width, &height, &srcX, &srcY, &srcWidth, &srcHeight };
	return call_int("DrawRegion", 10, args, 0);
}

WINCE_EXPORT BOOL DrawRGB(HANDLE_T hdc, const int32_t *rgb, int32_t x, int32_t y, int32_t width, int32_t height)
{
	intptr_t p = P(rgb);
	void *args[] = { &hdc, &p, &x, &y, &width, &height };
	return call_int("DrawRGB", 6, args, 0);
}

WINCE_EXPORT BOOL GetRGB(HANDLE_T image, int32_t *rgb, int32_t x, int32_t y, int32_t width, int32_t height)
{
	intptr_t p = P(rgb);
	void *args[] = { &image, &p, &x, &y, &width, &height };
	return call_int("GetRGB", 6, args, 0);
}

WINCE_EXPORT BOOL DrawString(HANDLE_T bitmap, const char *text, int32_t len, RECT_T *rect, int32_t flags,
	HANDLE_T font, int32_t color)
{
	intptr_t t = P(text), r = P(rect);
	void *args[] = { &bitmap, &t, &len, &r, &flags, &font, &color };
	return call_int("DrawString", 7, args, 0);
}

WINCE_EXPORT HANDLE_T GetSquareThumbnailFromFile(const char *path, int32_t size, int32_t *width, int32_t *height)
{
	intptr_t p = P(path), w = P(width), h = P(height);
	void *args[] = { &p, &size, &w, &h };
	return call_handle("GetSquareThumbnailFromFile", 4, args);
}

