/*
 * Stand-in for the device-side Interop.dll's GetHTTPFileSSL (004_javax's HTTPS GET through the
 * device's HTTP stack): forwarded to WinCE.Native.HttpsGet in DeviceStubs, which makes the
 * request. Text arrives and goes back as UTF-8 char* (no CharSet); statusCode holds 50 bytes and
 * outHeaders 500, as the caller's StringBuilders do.
 */
#include "wince.h"

#define STATUS_SIZE 50
#define HEADERS_SIZE 500

WINCE_EXPORT int GetHTTPFileSSL(const char *szUrl, const char *szHeaders, uint8_t *lpDestBuf, int nDestSize,
	int32_t *pWritten, char *statusCode, char *outHeaders)
{
	intptr_t url = (intptr_t) szUrl, headers = (intptr_t) szHeaders, dest = (intptr_t) lpDestBuf;
	intptr_t written = (intptr_t) pWritten, status = (intptr_t) statusCode, out = (intptr_t) outHeaders;
	int32_t size = nDestSize, status_size = STATUS_SIZE, out_size = HEADERS_SIZE;
	void *args[] = { &url, &headers, &dest, &size, &written, &status, &status_size, &out, &out_size };
	int32_t r = 1;
	if (!wince_managed_call("WinCE.Native.HttpsGet", "Get", 9, args, &r, sizeof r))
		return 1;
	return r;
}
