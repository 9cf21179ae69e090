/*
 * Part of the Windows API stand-in (stubs/win32), shared with the console's BFComm.c, which gets its paths as the
 * programs build them too.
 */
#ifndef WIN_PATH_H
#define WIN_PATH_H

#include <dirent.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

/* A Windows path as the programs build it: "\" taken as "/", each missing component matched without case
 * (the file system of Windows ignores case; MONO_IOMAP=all does the same for the programs' managed file access). */
static void win_path(const char *in, char *out, size_t size)
{
	char raw[4096], *save = NULL, *part;
	size_t n;
	snprintf(raw, sizeof raw, "%s", in);
	for (char *p = raw; *p; p++)
		if (*p == '\\')
			*p = '/';
	out[0] = 0;
	if (raw[0] == '/')
		snprintf(out, size, "/");
	for (part = strtok_r(raw, "/", &save); part; part = strtok_r(NULL, "/", &save)) {
		char next[4096];
		struct stat st;
		n = strlen(out);
		snprintf(next, sizeof next, "%s%s%s", out, (n && out[n - 1] != '/') ? "/" : "", part);
		if (stat(next, &st) != 0 && strcmp(part, ".") && strcmp(part, "..")) {
			DIR *d = opendir(out[0] ? out : ".");
			struct dirent *e;
			while (d && (e = readdir(d)))
				if (strcasecmp(e->d_name, part) == 0) {
					snprintf(next, sizeof next, "%s%s%s", out, (n && out[n - 1] != '/') ? "/" : "", e->d_name);
					break;
				}
			if (d)
				closedir(d);
		}
		snprintf(out, size, "%s", next);
	}
}

#endif
