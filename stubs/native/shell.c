/*
 * Stand-in for coredll.dll's shell calls on a Windows CE device:
 * - SHGetSpecialFolderPath: the folder from WINCE_FOLDER_<name> or WINCE_FOLDER_<CSIDL number>
 *   (e.g. WINCE_FOLDER_PROGRAMS or WINCE_FOLDER_2); when neither is set, the device's own path
 *   for the folder (e.g. \Windows\Start Menu\Programs); FALSE for a folder it does not know,
 *   and FALSE when the setting is "-" or set but empty (the lookup fails, as it can on a device).
 * - ExtractIconEx, DestroyIcon: the icons in a program; the handles are made and freed by managed
 *   code in DeviceStubs (WinCE.Native.ShellIcons), which reads the icons from WINCE_ICONS.
 * The DllImports declare no CharSet, so names arrive as UTF-8 char*.
 */
#include "wince.h"

#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ICONS "WinCE.Native.ShellIcons"

static const struct {
	int csidl;
	const char *name;
	const char *device_path;
} folders[] = {
	{ 0x02, "PROGRAMS", "\\Windows\\Start Menu\\Programs" },
	{ 0x05, "PERSONAL", "\\My Documents" },
	{ 0x06, "FAVORITES", "\\Windows\\Favorites" },
	{ 0x07, "STARTUP", "\\Windows\\StartUp" },
	{ 0x0B, "STARTMENU", "\\Windows\\Start Menu" },
	{ 0x10, "DESKTOPDIRECTORY", "\\Windows\\Desktop" },
	{ 0x14, "FONTS", "\\Windows\\Fonts" },
	{ 0x24, "WINDOWS", "\\Windows" },
	{ 0x26, "PROGRAM_FILES", "\\Program Files" },
};

WINCE_EXPORT BOOL SHGetSpecialFolderPath(void *hwndOwner, char *lpszPath, int nFolder, BOOL fCreate)
{
	(void) hwndOwner;
	(void) fCreate;
	char var[64];
	snprintf(var, sizeof var, "WINCE_FOLDER_%d", nFolder);
	const char *path = getenv(var);
	for (size_t i = 0; path == NULL && i < sizeof folders / sizeof folders[0]; i++) {
		if (folders[i].csidl != nFolder)
			continue;
		snprintf(var, sizeof var, "WINCE_FOLDER_%s", folders[i].name);
		path = getenv(var);
		if (path == NULL)
			path = folders[i].device_path;
	}
	if (path == NULL || *path == '\0' || strcmp(path, "-") == 0 || lpszPath == NULL)
		return FALSE;
	/* The callers' buffers hold MAX_PATH characters; a StringBuilder of 256 gets 256 bytes. */
	snprintf(lpszPath, 256, "%s", path);
	return TRUE;
}

WINCE_EXPORT int ExtractIconEx(const char *szFileName, int nIconIndex, intptr_t *phiconLarge,
		intptr_t *phiconSmall, DWORD nIcons)
{
	intptr_t file = (intptr_t) szFileName;
	if (phiconLarge == NULL && phiconSmall == NULL) {
		/* Index -1 with no arrays asks for the number of icons. */
		int32_t count = 0;
		void *args[] = { &file };
		if (nIconIndex == -1)
			wince_managed_call(ICONS, "Count", 1, args, &count, sizeof count);
		return count;
	}
	int extracted = 0;
	/* A negative index names one icon by its resource ID. */
	DWORD n = nIconIndex < 0 && nIcons > 1 ? 1 : nIcons;
	for (DWORD i = 0; i < n; i++) {
		int32_t index = nIconIndex < 0 ? nIconIndex : nIconIndex + (int32_t) i;
		int found = 0;
		for (int32_t large = 1; large >= 0; large--) {
			intptr_t *out = large ? phiconLarge : phiconSmall;
			if (out == NULL)
				continue;
			intptr_t handle = 0;
			void *args[] = { &file, &index, &large };
			wince_managed_call(ICONS, "Extract", 3, args, &handle, sizeof handle);
			out[i] = handle;
			found |= handle != 0;
		}
		if (!found)
			break;
		extracted++;
	}
	return extracted;
}

WINCE_EXPORT BOOL DestroyIcon(intptr_t hIcon)
{
	int32_t ok = 0;
	void *args[] = { &hIcon };
	wince_managed_call(ICONS, "Destroy", 1, args, &ok, sizeof ok);
	errno = ok ? 0 : EINVAL;
	return ok;
}
