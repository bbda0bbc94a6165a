/*
 * Stand-in for coredll.dll's PlaySound on a Windows CE device (there is no sound output here).
 * A sound named by its file (SND_FILENAME, or no type flag) is "played" when the file exists and
 * is a RIFF/WAVE file: the call is recorded in WINCE_LOG as "PlaySound <name as given>" and
 * returns TRUE; otherwise it returns FALSE and records nothing. Device paths (\Windows\x.wav) are
 * read as /Windows/x.wav, as MONO_IOMAP=all does for the managed side. A NULL name stops the
 * sound ("PlaySound" alone in the log). Aliases and sounds in memory are not known here: FALSE.
 * The DllImport declares CharSet.Unicode: the name arrives as UTF-16.
 */
#include "wince.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SND_ALIAS 0x00010000
#define SND_FILENAME 0x00020000
#define SND_RESOURCE 0x00040004
#define SND_MEMORY 0x0004

static int is_wave(const char *path)
{
	unsigned char head[12];
	FILE *f = fopen(path, "rb");
	if (f == NULL)
		return 0;
	size_t n = fread(head, 1, sizeof head, f);
	fclose(f);
	return n == sizeof head && memcmp(head, "RIFF", 4) == 0 && memcmp(head + 8, "WAVE", 4) == 0;
}

WINCE_EXPORT BOOL PlaySound(const WCHAR *pszSound, void *hmod, DWORD fdwSound)
{
	(void) hmod;
	if (pszSound == NULL) {
		wince_log("PlaySound");
		return TRUE;
	}
	if ((fdwSound & SND_MEMORY) || ((fdwSound & (SND_ALIAS | SND_RESOURCE)) && !(fdwSound & SND_FILENAME)))
		return FALSE;
	char *name = wince_u16_to_utf8(pszSound);
	if (name == NULL)
		return FALSE;
	char *path = strdup(name);
	for (char *p = path; *p != '\0'; p++)
		if (*p == '\\')
			*p = '/';
	BOOL ok = is_wave(path);
	if (ok)
		wince_log("PlaySound %s", name);
	free(path);
	free(name);
	return ok;
}
