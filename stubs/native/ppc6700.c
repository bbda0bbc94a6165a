/*
 * Stand-in for the coredll.dll calls of 006_PPC6700hack (the device tweaks program):
 * - KernelIoControl: IOCTL_HAL_REBOOT (soft reset) is recorded in WINCE_LOG as
 *   "KernelIoControl IOCTL_HAL_REBOOT" and succeeds; the device does not restart here. Other
 *   codes are recorded with their number and fail, as on a device that does not know them.
 * - GetVersionExW: the device's ROM version from WINCE_ROM_VERSION, "major.minor.build" with
 *   an optional text after a space (e.g. "5.1.1700 (Build 14847.2.0.0)"), which goes to
 *   szCSDVersion. The call fails when WINCE_ROM_VERSION is not set.
 */
#include "wince.h"

#include <stdio.h>
#include <string.h>

#define IOCTL_HAL_REBOOT 0x0101003C

WINCE_EXPORT BOOL KernelIoControl(DWORD dwIoControlCode, void *lpInBuf, DWORD nInBufSize,
		void *lpOutBuf, DWORD nOutBufSize, DWORD *lpBytesReturned)
{
	(void) lpInBuf;
	(void) nInBufSize;
	(void) lpOutBuf;
	(void) nOutBufSize;
	if (lpBytesReturned != NULL)
		*lpBytesReturned = 0;
	if (dwIoControlCode == IOCTL_HAL_REBOOT) {
		wince_log("KernelIoControl IOCTL_HAL_REBOOT");
		return TRUE;
	}
	wince_log("KernelIoControl 0x%08X", (unsigned) dwIoControlCode);
	return FALSE;
}

typedef struct {
	DWORD dwOSVersionInfoSize;
	DWORD dwMajorVersion;
	DWORD dwMinorVersion;
	DWORD dwBuildNumber;
	DWORD dwPlatformId;
	WCHAR szCSDVersion[128];
} OSVERSIONINFOW;

#define VER_PLATFORM_WIN32_CE 3

WINCE_EXPORT BOOL GetVersionExW(OSVERSIONINFOW *info)
{
	const char *rom = wince_env("WINCE_ROM_VERSION", NULL);
	unsigned major = 0, minor = 0, build = 0;
	int used = 0;
	if (info == NULL || rom == NULL || sscanf(rom, "%u.%u.%u%n", &major, &minor, &build, &used) < 3)
		return FALSE;
	const char *csd = rom + used;
	while (*csd == ' ')
		csd++;
	info->dwMajorVersion = major;
	info->dwMinorVersion = minor;
	info->dwBuildNumber = build;
	info->dwPlatformId = VER_PLATFORM_WIN32_CE;
	wince_utf8_to_u16(csd, info->szCSDVersion, 128);
	return TRUE;
}
