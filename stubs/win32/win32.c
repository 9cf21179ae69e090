/*
 * Stand-in for the Windows API (kernel32.dll, user32.dll), which does not exist under Linux.
 *
 * Each program's .exe.config maps kernel32.dll and user32.dll here with Mono <dllmap> entries. Only the functions
 * the programs call are here, each doing the work the callers rely on:
 *   kernel32  GetPrivateProfileString, WritePrivateProfileString (INI files), LoadLibrary
 *   user32    LoadIcon, FindWindow, SendMessage, PostMessage, ShowWindow, SetForegroundWindow, GetKeyState
 * Mono marshals the strings (CharSet.Auto, Ansi) as UTF-8 on Linux: these are the "A" functions with UTF-8 as the
 * code page, so counts and buffer sizes are in bytes.
 *
 * Windows: a handle of the program's own window is a Mono System.Windows.Forms control, reached through Mono's
 * embedding API (the functions of the mono process that loaded this library). The engine service's window (class
 * BFENGINECLASS) is the engine stand-in, stubs/engine, asked through 127.0.0.1:$BF_ENGINE_PORT.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>
#include <X11/Xlib.h>
#include <X11/XKBlib.h>
#include <X11/keysym.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/image.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

#define EXPORT __attribute__((visibility("default")))

/* Mono's own (mono/utils/mono-threads-api.h, not installed): managed objects are touched in GC-unsafe mode. */
void *mono_threads_enter_gc_unsafe_region(void **stackdata);
void mono_threads_exit_gc_unsafe_region(void *cookie, void **stackdata);

/* ======================================================================================== paths */

#include "win_path.h"

/* ======================================================================================== INI files */

typedef struct {
	char *text;	/* the file without its UTF-8 BOM */
	size_t len;
	int bom;
	const char *nl;	/* the file's line end; CRLF for a new file, as Windows writes */
} IniFile;

static void ini_load(const char *path, IniFile *f)
{
	FILE *fp = fopen(path, "rb");
	memset(f, 0, sizeof *f);
	f->nl = "\r\n";
	f->text = calloc(1, 1);
	if (!fp)
		return;
	fseek(fp, 0, SEEK_END);
	long size = ftell(fp);
	fseek(fp, 0, SEEK_SET);
	free(f->text);
	f->text = calloc(1, size + 1);
	f->len = fread(f->text, 1, size, fp);
	fclose(fp);
	if (f->len >= 3 && memcmp(f->text, "\xEF\xBB\xBF", 3) == 0) {
		f->bom = 1;
		memmove(f->text, f->text + 3, f->len - 3);
		f->len -= 3;
		f->text[f->len] = 0;
	}
	char *lf = memchr(f->text, '\n', f->len);
	if (lf && !(lf > f->text && lf[-1] == '\r'))
		f->nl = "\n";
}

/* One line of the file: [start, end) without its line end, next = the start of the following line. */
static size_t line_end(const IniFile *f, size_t start, size_t *next)
{
	size_t e = start;
	while (e < f->len && f->text[e] != '\n')
		e++;
	*next = e < f->len ? e + 1 : e;
	if (e > start && f->text[e - 1] == '\r')
		e--;
	return e;
}

static void trim(const char **s, const char **e)
{
	while (*s < *e && isspace((unsigned char)**s))
		(*s)++;
	while (*e > *s && isspace((unsigned char)(*e)[-1]))
		(*e)--;
}

static int same_name(const char *s, const char *e, const char *name)
{
	return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* Where a section and a key stand: the section from its header to the next header, its last non-blank line,
 * the key's line and where its value starts and ends. Absent parts are left at -1. */
typedef struct {
	long sec_start, sec_end, sec_last, key_start, key_next;
	const char *name, *name_end, *val, *val_end;
} IniPlace;

static void ini_find(const IniFile *f, const char *section, const char *key, IniPlace *p)
{
	size_t pos = 0, next;
	int in = 0;
	p->sec_start = p->sec_end = p->sec_last = p->key_start = p->key_next = -1;
	p->val = p->val_end = NULL;
	while (pos < f->len) {
		size_t end = line_end(f, pos, &next);
		const char *s = f->text + pos, *e = f->text + end;
		trim(&s, &e);
		if (s < e && *s == '[') {
			if (in) {
				p->sec_end = pos;
				return;
			}
			const char *ns = s + 1, *ne = memchr(ns, ']', e - ns);
			if (!ne)
				ne = e;
			trim(&ns, &ne);
			if (p->sec_start < 0 && same_name(ns, ne, section)) {
				in = 1;
				p->sec_start = pos;
				p->sec_last = next;
			}
		} else if (in && s < e) {
			p->sec_last = next;
			const char *eq = memchr(s, '=', e - s);
			if (key && eq && *s != ';' && p->key_start < 0) {
				const char *ks = s, *ke = eq;
				trim(&ks, &ke);
				if (same_name(ks, ke, key)) {
					p->key_start = pos;
					p->key_next = next;
					p->name = ks;
					p->name_end = ke;
					p->val = eq + 1;
					p->val_end = e;
					trim(&p->val, &p->val_end);
				}
			}
		}
		pos = next;
	}
	if (in)
		p->sec_end = f->len;
}

/* Copies at most size-1 bytes and the terminating NUL, never cutting a UTF-8 character; returns the bytes copied. */
static int copy_out(char *buf, int size, const char *s, size_t n)
{
	if (n > (size_t)size - 1) {
		n = size - 1;
		while (n > 0 && ((unsigned char)s[n] & 0xC0) == 0x80)
			n--;
	}
	memcpy(buf, s, n);
	buf[n] = 0;
	return (int)n;
}

EXPORT int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size,
	const char *file)
{
	char path[4096];
	IniFile f;
	IniPlace p;
	int n;
	if (!buf || size <= 0)
		return 0;
	buf[0] = 0;
	/* The programs always name the section and the key (the name lists of a NULL section or key are not needed). */
	if (!section || !key || !file)
		return 0;
	win_path(file, path, sizeof path);
	ini_load(path, &f);
	ini_find(&f, section, key, &p);
	if (p.val) {
		const char *s = p.val, *e = p.val_end;
		/* One pair of surrounding quotes is removed. */
		if (e - s >= 2 && (*s == '"' || *s == '\'') && e[-1] == *s) {
			s++;
			e--;
		}
		n = copy_out(buf, size, s, e - s);
	} else {
		/* The default, without its trailing blanks. */
		const char *s = def ? def : "", *e = s + strlen(s);
		while (e > s && isspace((unsigned char)e[-1]))
			e--;
		n = copy_out(buf, size, s, e - s);
	}
	free(f.text);
	return n;
}

EXPORT int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
	char path[4096];
	IniFile f;
	IniPlace p;
	long cut = 0, resume = 0;
	char *add = NULL;
	/* With no section (all three NULL) Windows only flushes its cache and answers FALSE: nothing is erased. */
	if (!section || !file)
		return 0;
	win_path(file, path, sizeof path);
	ini_load(path, &f);
	ini_find(&f, section, key, &p);
	size_t addlen = strlen(section) + (key ? strlen(key) : 0) + (value ? strlen(value) : 0) + 16;
	add = calloc(1, addlen);
	if (!key) {
		/* A NULL key erases the whole section. */
		if (p.sec_start < 0)
			goto done;
		cut = p.sec_start;
		resume = p.sec_end;
	} else if (!value) {
		/* A NULL value deletes the key. */
		if (p.key_start < 0)
			goto done;
		cut = p.key_start;
		resume = p.key_next;
	} else if (p.key_start >= 0) {
		/* The key keeps the name it has in the file. */
		cut = p.key_start;
		resume = p.key_next;
		snprintf(add, addlen, "%.*s=%s%s", (int)(p.name_end - p.name), p.name, value, f.nl);
	} else if (p.sec_start >= 0) {
		/* A new key goes after the last line of its section. */
		cut = resume = p.sec_last;
		snprintf(add, addlen, "%s%s=%s%s",
			(cut == (long)f.len && f.len && f.text[f.len - 1] != '\n') ? f.nl : "", key, value, f.nl);
	} else {
		/* The section is created at the end of the file (and the file with it). */
		cut = resume = f.len;
		snprintf(add, addlen, "%s[%s]%s%s=%s%s", (f.len && f.text[f.len - 1] != '\n') ? f.nl : "",
			section, f.nl, key, value, f.nl);
	}
	FILE *fp = fopen(path, "wb");
	if (!fp) {
		free(add);
		free(f.text);
		return 0;
	}
	if (f.bom)
		fwrite("\xEF\xBB\xBF", 1, 3, fp);
	fwrite(f.text, 1, cut, fp);
	fwrite(add, 1, strlen(add), fp);
	fwrite(f.text + resume, 1, f.len - resume, fp);
	fclose(fp);
done:
	free(add);
	free(f.text);
	return 1;
}

/* No Windows module (a PE image) loads here. A module file that is there, found as Windows finds a bare name (in
 * the program's folder), answers a handle; its icons are blank (the icon library BFResource.dll ships as a blank
 * placeholder). A module that is not there answers NULL, as on Windows. */
EXPORT void *LoadLibrary(const char *name)
{
	char path[8192], dir[4096], found[4096];
	MonoAssembly *main = mono_assembly_get_main();
	struct stat st;
	if (!name)
		return NULL;
	if (strchr(name, '\\') || strchr(name, '/') || !main)
		snprintf(path, sizeof path, "%s", name);
	else {
		snprintf(dir, sizeof dir, "%s", mono_image_get_filename(mono_assembly_get_image(main)));
		*strrchr(dir, '/') = 0;
		snprintf(path, sizeof path, "%s/%s", dir, name);
	}
	win_path(path, found, sizeof found);
	return stat(found, &st) == 0 && S_ISREG(st.st_mode) ? strdup(found) : NULL;
}

/* A blank (transparent) 32x32 icon for any id of a loaded module. Under Mono an icon handle is a GDI+ image, which
 * Icon.FromHandle copies: one is made by libgdiplus, already loaded by System.Drawing. */
EXPORT void *LoadIcon(void *instance, void *name)
{
	static void *icon;
	int (*create)(int, int, int, int, void *, void **);
	(void)name;
	if (!instance)
		return NULL;
	if (!icon && (create = dlsym(dlopen("libgdiplus.so.0", RTLD_LAZY), "GdipCreateBitmapFromScan0")))
		create(32, 32, 0, 0x26200A /* PixelFormat32bppARGB */, NULL, &icon);
	return icon;
}

/* ======================================================================================== the program's windows */

static MonoImage *swf(void)
{
	return mono_image_loaded("System.Windows.Forms");
}

static MonoClass *swf_class(const char *name)
{
	return swf() ? mono_class_from_name(swf(), "System.Windows.Forms", name) : NULL;
}

static MonoObject *call(MonoClass *klass, const char *method, int argc, void *target, void **args)
{
	MonoObject *exc = NULL, *res;
	MonoMethod *m = klass ? mono_class_get_method_from_name(klass, method, argc) : NULL;
	if (!m)
		return NULL;
	res = mono_runtime_invoke(m, target, args, &exc);
	return exc ? NULL : res;
}

static MonoObject *get_prop(MonoObject *obj, const char *name)
{
	MonoObject *exc = NULL, *res;
	MonoProperty *p = mono_class_get_property_from_name(mono_object_get_class(obj), name);
	if (!p)
		return NULL;
	res = mono_property_get_value(p, obj, NULL, &exc);
	return exc ? NULL : res;
}

/* The control whose handle this is, in this program; NULL for any other window. */
static MonoObject *control(intptr_t hwnd)
{
	void *args[1] = { &hwnd };
	if (!hwnd || !swf())
		return NULL;
	return call(swf_class("Control"), "FromHandle", 1, NULL, args);
}

#define LVM_GETSELECTEDCOUNT 0x1032
#define WM_LBUTTONDOWN 0x0201
#define WM_KEYDOWN 0x0100
#define VK_F2 0x71
#define VK_CAPITAL 0x14

/* A message to one of the program's own controls; *found tells whether hwnd is one. */
static intptr_t local_message(intptr_t hwnd, unsigned msg, intptr_t wparam, intptr_t lparam, int post, int *found)
{
	void *stack, *cookie = mono_threads_enter_gc_unsafe_region(&stack);
	intptr_t res = 0;
	MonoObject *ctl = control(hwnd), *r;
	*found = ctl != NULL;
	if (!ctl && !(post && hwnd == 0))
		goto out;
	if (msg == LVM_GETSELECTEDCOUNT && ctl && mono_object_isinst(ctl, swf_class("ListView"))) {
		/* Mono's ListView has no Win32 list-view messages: the count of its selected items. */
		MonoObject *indices = get_prop(ctl, "SelectedIndices");
		if (indices && (r = get_prop(indices, "Count")))
			res = *(int *)mono_object_unbox(r);
		goto out;
	}
	/* Through Mono's own message path (XplatUI), which runs the control's WndProc and events. PostMessage
	 * with no window goes to the thread's queue, as on Windows. */
	void *args[4] = { &hwnd, &msg, &wparam, &lparam };
	r = call(swf_class("XplatUI"), post ? "PostMessage" : "SendMessage", 4, NULL, args);
	if (r)
		res = post ? *(MonoBoolean *)mono_object_unbox(r) : *(intptr_t *)mono_object_unbox(r);
	/* On Windows a click in a DataGrid's cell or F2 puts the current cell into edit mode. Mono's DataGrid does so
	 * only for a click on a cell that is not the current one, and not for F2 sent to the grid itself, so the
	 * grid's own Edit follows. */
	if (!post && ctl && mono_object_isinst(ctl, swf_class("DataGrid")) &&
		(msg == WM_LBUTTONDOWN || (msg == WM_KEYDOWN && wparam == VK_F2)))
		call(swf_class("DataGrid"), "Edit", 0, ctl, NULL);
out:
	mono_threads_exit_gc_unsafe_region(cookie, &stack);
	return res;
}

/* ======================================================================================== the engine's window */

/* One request line to the engine stand-in, one answer line back; 0 when it is not running. */
static int engine(const char *request, char *answer, size_t size)
{
	const char *port = getenv("BF_ENGINE_PORT");
	struct sockaddr_in a = { 0 };
	struct timeval tv = { 10, 0 };
	int s = socket(AF_INET, SOCK_STREAM, 0), n = 0, got;
	if (s < 0)
		return 0;
	a.sin_family = AF_INET;
	a.sin_port = htons(port && *port ? atoi(port) : 53025);
	a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
	setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
	if (connect(s, (struct sockaddr *)&a, sizeof a) == 0 && write(s, request, strlen(request)) == (ssize_t)strlen(request))
		while (n < (int)size - 1 && (got = read(s, answer + n, size - 1 - n)) > 0) {
			n += got;
			if (memchr(answer, '\n', n))
				break;
		}
	close(s);
	answer[n] = 0;
	return n > 0;
}

/* The class and the caption travel as "-" (NULL) or "=text". */
EXPORT int FindWindow(const char *cls, const char *name)
{
	char req[1024], ans[64];
	snprintf(req, sizeof req, "FIND\t%s%s\t%s%s\n", cls ? "=" : "-", cls ? cls : "", name ? "=" : "-", name ? name : "");
	return engine(req, ans, sizeof ans) ? atoi(ans) : 0;
}

/* To the engine's window: "<1 when the window exists> <result>". */
static intptr_t remote_message(const char *kind, intptr_t hwnd, unsigned msg, intptr_t wparam, intptr_t lparam,
	int *exists)
{
	char req[256], ans[64];
	long ok = 0, res = 0;
	snprintf(req, sizeof req, "%s\t%ld\t%u\t%ld\t%ld\n", kind, (long)hwnd, msg, (long)wparam, (long)lparam);
	if (engine(req, ans, sizeof ans))
		sscanf(ans, "%ld %ld", &ok, &res);
	*exists = ok != 0;
	return res;
}

EXPORT int SendMessage(int hwnd, unsigned msg, int wparam, int lparam)
{
	int found;
	intptr_t res = local_message(hwnd, msg, wparam, lparam, 0, &found);
	if (!found && hwnd)
		res = remote_message("SEND", hwnd, msg, wparam, lparam, &found);
	return (int)res;
}

EXPORT int PostMessage(int hwnd, unsigned msg, int wparam, int lparam)
{
	int found;
	intptr_t res = local_message(hwnd, msg, wparam, lparam, 1, &found);
	if (!found && hwnd) {
		remote_message("POST", hwnd, msg, wparam, lparam, &found);
		res = found;
	}
	return (int)res;
}

/* ShowWindow answers whether the window was visible before; a window that does not exist gets FALSE. */
EXPORT int ShowWindow(intptr_t hwnd, int cmd)
{
	void *stack, *cookie = mono_threads_enter_gc_unsafe_region(&stack);
	int res = 0;
	MonoObject *ctl = control(hwnd), *r;
	if (ctl) {
		MonoBoolean visible = cmd != 0; /* SW_HIDE */
		void *args[1] = { &visible };
		MonoProperty *p = mono_class_get_property_from_name(mono_object_get_class(ctl), "Visible");
		MonoObject *exc = NULL;
		if ((r = get_prop(ctl, "Visible")))
			res = *(MonoBoolean *)mono_object_unbox(r);
		mono_property_set_value(p, ctl, args, &exc);
	}
	mono_threads_exit_gc_unsafe_region(cookie, &stack);
	return res;
}

EXPORT int SetForegroundWindow(intptr_t hwnd)
{
	void *stack, *cookie = mono_threads_enter_gc_unsafe_region(&stack);
	int res = 0;
	MonoObject *ctl = control(hwnd);
	if (ctl && mono_object_isinst(ctl, swf_class("Form"))) {
		call(swf_class("Form"), "Activate", 0, ctl, NULL);
		res = 1;
	}
	mono_threads_exit_gc_unsafe_region(cookie, &stack);
	return res;
}

/* Bit 0: the key is toggled on (Caps Lock locked); bit 15: the key is down. From the X display the program
 * runs on; the programs ask only for VK_CAPITAL. */
EXPORT short GetKeyState(int vk)
{
	Display *d;
	XkbStateRec st;
	char keys[32];
	unsigned short res = 0;
	if (vk != VK_CAPITAL || !(d = XOpenDisplay(NULL)))
		return 0;
	if (XkbGetState(d, XkbUseCoreKbd, &st) == Success && (st.locked_mods & LockMask))
		res |= 1;
	KeyCode kc = XKeysymToKeycode(d, XK_Caps_Lock);
	XQueryKeymap(d, keys);
	if (kc && (keys[kc / 8] & (1 << (kc % 8))))
		res |= 0x8000;
	XCloseDisplay(d);
	return (short)res;
}
