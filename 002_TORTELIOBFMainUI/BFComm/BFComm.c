/*
 * BFComm.dll: the console's own native library (declared in Comm/WinAPI.cs), built for Linux as libBFComm.so and
 * mapped to that name by the <dllmap> of BFMainUI's .exe.config (App.config).
 *   CompressDirectoryToCABA  ディレクトリ圧縮: a cabinet file (MSZIP, written with libgcab) of every file under a
 *                            folder, named by its path inside it ("Settings\bfset.xml")
 *   GetHash                  ハッシュ値取得: the MD5 of a file as 32 hexadecimal characters, which fill the caller's
 *                            32-byte buffer (CAccessFile.GetHash turns them into the text of the policy's .Hash file)
 * The paths come as the console builds them: "\" is taken as "/", and a component that is not there as written is
 * looked for without case, as on Windows (win_path of stubs/win32/win_path.h, which the Windows API stand-in uses too).
 */
#include <dirent.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <libgcab.h>
#include "win_path.h"

#define EXPORT __attribute__((visibility("default")))

/* ディレクトリ圧縮: TRUE when the cabinet file is written. */
EXPORT int CompressDirectoryToCABA(const char *sourcePath, const char *destPath)
{
	char src[4096], dest[4096];
	GError *err = NULL;
	GFileEnumerator *list = NULL;
	GFileInfo *info;
	GFileOutputStream *out = NULL;
	int ok = 0;
	if (!sourcePath || !destPath)
		return 0;
	win_path(sourcePath, src, sizeof src);
	win_path(destPath, dest, sizeof dest);
	GFile *dir = g_file_new_for_path(src), *cabfile = g_file_new_for_path(dest);
	GCabCabinet *cab = gcab_cabinet_new();
	GCabFolder *folder = gcab_folder_new(GCAB_COMPRESSION_MSZIP);
	if (!(list = g_file_enumerate_children(dir, G_FILE_ATTRIBUTE_STANDARD_NAME, G_FILE_QUERY_INFO_NONE, NULL, &err)))
		goto out;
	/* Each entry of the folder by its own name; libgcab adds the files of a subfolder as "sub\name". */
	while ((info = g_file_enumerator_next_file(list, NULL, &err))) {
		GFile *child = g_file_get_child(dir, g_file_info_get_name(info));
		GCabFile *entry = gcab_file_new_with_file(g_file_info_get_name(info), child);
		gboolean added = gcab_folder_add_file(folder, entry, TRUE, NULL, &err);
		g_object_unref(entry);
		g_object_unref(child);
		g_object_unref(info);
		if (!added)
			goto out;
	}
	if (err || gcab_folder_get_nfiles(folder) == 0 || !gcab_cabinet_add_folder(cab, folder, &err))
		goto out;
	if (!(out = g_file_replace(cabfile, NULL, FALSE, G_FILE_CREATE_NONE, NULL, &err)))
		goto out;
	ok = gcab_cabinet_write_simple(cab, G_OUTPUT_STREAM(out), NULL, NULL, NULL, &err) &&
		g_output_stream_close(G_OUTPUT_STREAM(out), NULL, &err);
	if (!ok)
		g_file_delete(cabfile, NULL, NULL);
out:
	if (err)
		g_error_free(err);
	if (out)
		g_object_unref(out);
	if (list)
		g_object_unref(list);
	g_object_unref(folder);
	g_object_unref(cab);
	g_object_unref(cabfile);
	g_object_unref(dir);
	return ok;
}

/* ハッシュ値取得: TRUE when the file was read and hashValue holds its MD5 in 32 hexadecimal characters. */
EXPORT int GetHash(const char *path, unsigned char *hashValue)
{
	char file[4096];
	unsigned char buf[65536];
	size_t n;
	FILE *fp;
	if (!path || !hashValue)
		return 0;
	win_path(path, file, sizeof file);
	if (!(fp = fopen(file, "rb")))
		return 0;
	GChecksum *md5 = g_checksum_new(G_CHECKSUM_MD5);
	while ((n = fread(buf, 1, sizeof buf, fp)) > 0)
		g_checksum_update(md5, buf, n);
	int ok = !ferror(fp);
	fclose(fp);
	if (ok)
		memcpy(hashValue, g_checksum_get_string(md5), 32);
	g_checksum_free(md5);
	return ok;
}
