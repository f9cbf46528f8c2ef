/* Stand-in for coredll.dll (also Coredll.dll), the Windows CE system library: the window calls
 * that selrilio's Program makes, and the RAS calls of IxteLix's RASManager (through API).
 * The windows are the top-level X windows of $DISPLAY (Mono's forms are X windows): FindWindow
 * finds one by its title (a class name finds none), SetActiveWindow and SetForegroundWindow raise
 * it and give it the focus; the other calls on a window handle fail as for a window that does not
 * exist.
 * RAS: the phone book is kept in $STANDIN_DIR/ras/<entry>/ (entry: the RASENTRY as given, devinfo:
 * the device info, dial.txt: user, password and domain lines); one modem device is listed,
 * "Cellular Line"; a dial of a phone book entry connects at once (RASCS_Connected) and stays
 * connected in this process until hung up, but reports RASCS_Disconnected while the tester's file
 * ras/<entry>/dropped exists (a dropped line, held like RAS holds it until hung up); each dial is
 * recorded as a line "<entry> <user>" in $STANDIN_DIR/ras/dials.txt. The structs are the callers'
 * (strings UTF-8 here but RASDIALPARAMS, which is UTF-16). */
#include <dirent.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include "standin.h"

#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INVALID_NAME 123
#define ERROR_BUFFER_TOO_SMALL 603
#define ERROR_CANNOT_FIND_PHONEBOOK_ENTRY 623
#define ERROR_CANNOT_WRITE_PHONEBOOK 624
#define RASCS_Connected 8192
#define RASCS_Disconnected 8193
#define NAME_MAX_LEN 20

struct rasconn { int32_t dwSize; void *hrasconn; char szEntryName[NAME_MAX_LEN + 1]; };
struct rasdevinfo { int32_t dwSize; char szDeviceType[17]; char szDeviceName[129]; };
struct rasentryname { int32_t dwSize; char szEntryName[NAME_MAX_LEN + 1]; };
struct rasconnstatus { uint32_t dwSize, rasconnstate, dwError; char szDeviceType[17]; char szDeviceName[129]; };
/* RASDIALPARAMS (Unicode): dwSize, then these UTF-16 fields of so many characters. */
enum { DP_NAME = 4, DP_PHONE = DP_NAME + 2 * 21, DP_CALLBACK = DP_PHONE + 2 * 129, DP_USER = DP_CALLBACK + 2 * 49,
	DP_PASSWORD = DP_USER + 2 * 257, DP_DOMAIN = DP_PASSWORD + 2 * 257 };

static struct { void *h; char name[NAME_MAX_LEN * 4 + 1]; } conns[8];
static uintptr_t next_handle = 0x5A50;

static int valid_name(const char *name)
{
	wchar16 w[NAME_MAX_LEN + 2];
	return name && *name && strpbrk(name, "/\\:*?\"<>|") == NULL && name[0] != '.'
		&& utf8_to_utf16(name, w, NAME_MAX_LEN + 1) <= NAME_MAX_LEN;
}

static void entry_path(char *out, size_t n, const char *name, const char *file)
{
	char rel[512];
	snprintf(rel, sizeof rel, "ras/%s/%s", name, file);
	standin_path(out, n, rel);
}

static int entry_exists(const char *name)
{
	char path[1024];
	if (!valid_name(name)) return 0;
	entry_path(path, sizeof path, name, "entry");
	return access(path, R_OK) == 0;
}

/* Copies a stored blob into the caller's buffer of *size bytes; 603 (and the size) if too small. */
static int get_blob(const char *name, const char *file, void *buf, int32_t *size)
{
	char path[1024];
	long len;
	entry_path(path, sizeof path, name, file);
	unsigned char *b = read_file(path, &len);
	if (!b) len = 0;
	if (!buf || *size < len) { *size = len; free(b); return ERROR_BUFFER_TOO_SMALL; }
	memcpy(buf, b, len);
	*size = len;
	free(b);
	return 0;
}

static int ignore_x_error(Display *d, XErrorEvent *e)
{
	return 0;
}

static Display *display(void)
{
	static Display *d;
	if (!d && (d = XOpenDisplay(NULL)) != NULL) XSetErrorHandler(ignore_x_error);
	return d;
}

/* The window's title (_NET_WM_NAME, UTF-8, else WM_NAME) is name. */
static int has_title(Display *d, Window w, const char *name, int *titled)
{
	Atom type;
	int format, same;
	unsigned long n, after;
	unsigned char *title = NULL;
	char *plain = NULL;
	XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False, AnyPropertyType,
		&type, &format, &n, &after, &title);
	if (!title) XFetchName(d, w, &plain);
	*titled = title || plain;
	same = *titled && strcmp(title ? (char *)title : plain, name) == 0;
	if (title) XFree(title);
	if (plain) XFree(plain);
	return same;
}

/* The first titled window on each way down from w is a top-level window; the one titled name. */
static Window find_top(Display *d, Window w, const char *name)
{
	Window root, parent, *kids, found = 0;
	unsigned int n, i;
	int titled;
	if (!XQueryTree(d, w, &root, &parent, &kids, &n)) return 0;
	for (i = 0; i < n && !found; i++)
		if (has_title(d, kids[i], name, &titled)) found = kids[i];
		else if (!titled) found = find_top(d, kids[i], name);
	if (kids) XFree(kids);
	return found;
}

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
	Display *d = display();
	if (!d || lpClassName || !lpWindowName) return 0;
	return (void *)find_top(d, DefaultRootWindow(d), lpWindowName);
}

static int raise_window(void *hWnd)
{
	Display *d = display();
	if (!d || !hWnd) return 0;
	XRaiseWindow(d, (Window)hWnd);
	XSetInputFocus(d, (Window)hWnd, RevertToParent, CurrentTime);
	XSync(d, False);
	return 1;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
	return 0;
}

int ShowWindowAsync(void *hWnd, int nCmdShow)
{
	return 0;
}

int SetForegroundWindow(void *hWnd)
{
	return raise_window(hWnd);
}

void *SetActiveWindow(void *hWnd)
{
	Window was = 0;
	int revert;
	if (display()) XGetInputFocus(display(), &was, &revert);
	return raise_window(hWnd) ? (void *)was : 0;
}

void *GetActiveWindow(void)
{
	return 0;
}

int32_t RasSetEntryProperties(const char *lpszPhonebook, const char *lpszEntry, const void *lpRasEntry,
	int32_t dwEntryInfoSize, const void *lpb, int32_t dwDeviceInfoSize)
{
	char path[1024];
	if (!valid_name(lpszEntry)) return ERROR_INVALID_NAME;
	if (!lpRasEntry || dwEntryInfoSize < 4) return ERROR_INVALID_PARAMETER;
	entry_path(path, sizeof path, lpszEntry, "entry");
	if (!write_file(path, lpRasEntry, dwEntryInfoSize)) return ERROR_CANNOT_WRITE_PHONEBOOK;
	entry_path(path, sizeof path, lpszEntry, "devinfo");
	write_file(path, lpb, lpb ? dwDeviceInfoSize : 0);
	return 0;
}

int32_t RasGetEntryProperties(const char *lpszPhoneBook, const char *szEntry, void *lpEntry, int32_t *dwsize,
	void *lpb, int32_t *lpdwSize)
{
	if (!entry_exists(szEntry)) return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
	int r = get_blob(szEntry, "entry", lpEntry, dwsize);
	if (lpdwSize && get_blob(szEntry, "devinfo", lpb, lpdwSize) != 0) r = ERROR_BUFFER_TOO_SMALL;
	return r;
}

static void dp_get(const unsigned char *p, int at, int chars, char *out, size_t n)
{
	wchar16 w[260];
	memcpy(w, p + at, chars * 2);
	w[chars - 1] = 0;
	utf16_to_utf8(w, out, n);
}

static void dp_put(unsigned char *p, int at, int chars, const char *s)
{
	put_wstr((wchar16 *)(p + at), chars, s);
}

uint32_t RasGetEntryDialParams(const char *lpszPhoneBook, unsigned char *p, int32_t *lpfPassword)
{
	char name[128], line[3][1024] = { "", "", "" }, path[1024];
	dp_get(p, DP_NAME, 21, name, sizeof name);
	if (!entry_exists(name)) return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
	entry_path(path, sizeof path, name, "dial.txt");
	FILE *f = fopen(path, "r");
	for (int i = 0; f && i < 3 && fgets(line[i], sizeof line[i], f); i++) line[i][strcspn(line[i], "\n")] = 0;
	if (f) fclose(f);
	memset(p + DP_PHONE, 0, DP_USER - DP_PHONE);
	dp_put(p, DP_USER, 257, line[0]);
	dp_put(p, DP_PASSWORD, 257, line[1]);
	dp_put(p, DP_DOMAIN, 16, line[2]);
	*lpfPassword = line[1][0] != 0;
	return 0;
}

uint32_t RasDial(void *ext, const char *phonebook, const unsigned char *p, uint32_t notifierType, void *notifier, void **hconn)
{
	char name[128], user[1024];
	if (!p || !hconn) return ERROR_INVALID_PARAMETER;
	dp_get(p, DP_NAME, 21, name, sizeof name);
	if (!entry_exists(name)) return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
	dp_get(p, DP_USER, 257, user, sizeof user);
	record("ras/dials.txt", 1, "%s %s", name, user);
	for (int i = 0; i < 8; i++)
		if (!conns[i].h) {
			conns[i].h = (void *)next_handle++;
			snprintf(conns[i].name, sizeof conns[i].name, "%s", name);
			*hconn = conns[i].h;
			return 0;
		}
	return 602;	/* ERROR_PORT_ALREADY_OPEN: the device is in use */
}

static int conn_of(void *h)
{
	for (int i = 0; i < 8; i++) if (h && conns[i].h == h) return i;
	return -1;
}

uint32_t RasGetConnectStatus(void *h, struct rasconnstatus *st)
{
	char path[1024];
	int i = conn_of(h);
	if (i < 0) return ERROR_INVALID_HANDLE;
	entry_path(path, sizeof path, conns[i].name, "dropped");
	st->rasconnstate = access(path, F_OK) == 0 ? RASCS_Disconnected : RASCS_Connected;
	st->dwError = 0;
	snprintf(st->szDeviceType, sizeof st->szDeviceType, "modem");
	snprintf(st->szDeviceName, sizeof st->szDeviceName, "Cellular Line");
	return 0;
}

uint32_t RasHangUp(void *h)
{
	int i = conn_of(h);
	if (!h) return ERROR_INVALID_PARAMETER;
	if (i < 0) return ERROR_INVALID_HANDLE;
	conns[i].h = 0;
	return 0;
}

/* The enumerations fill count structs of the caller's dwSize (first element) into *lpcb bytes. */
static int enum_room(void *buf, int32_t *lpcb, int count, int32_t *stride)
{
	if (!buf || *lpcb < 4) return ERROR_INVALID_PARAMETER;
	*stride = *(int32_t *)buf;
	if (*lpcb < count * *stride) { *lpcb = count * *stride; return ERROR_BUFFER_TOO_SMALL; }
	*lpcb = count * *stride;
	return 0;
}

uint32_t RasEnumConnections(unsigned char *buf, int32_t *lpcb, int32_t *count)
{
	int n = 0, k = 0;
	int32_t stride;
	for (int i = 0; i < 8; i++) if (conns[i].h) n++;
	*count = n;
	int r = enum_room(buf, lpcb, n, &stride);
	if (r || stride < (int32_t)sizeof(struct rasconn)) return r ? r : 632;
	for (int i = 0; i < 8; i++)
		if (conns[i].h) {
			struct rasconn *c = (struct rasconn *)(buf + k++ * stride);
			c->dwSize = stride;
			c->hrasconn = conns[i].h;
			snprintf(c->szEntryName, sizeof c->szEntryName, "%s", conns[i].name);
		}
	return 0;
}

uint32_t RasEnumDevices(unsigned char *buf, int32_t *lpcb, int32_t *count)
{
	int32_t stride;
	*count = 1;
	int r = enum_room(buf, lpcb, 1, &stride);
	if (r || stride < (int32_t)sizeof(struct rasdevinfo)) return r ? r : 632;
	struct rasdevinfo *d = (struct rasdevinfo *)buf;
	snprintf(d->szDeviceType, sizeof d->szDeviceType, "modem");
	snprintf(d->szDeviceName, sizeof d->szDeviceName, "Cellular Line");
	return 0;
}

uint32_t RasEnumEntries(void *reserved, const char *phonebook, unsigned char *buf, int32_t *lpcb, int32_t *count)
{
	char path[1024], names[64][NAME_MAX_LEN * 4 + 1];
	int n = 0;
	int32_t stride;
	standin_path(path, sizeof path, "ras");
	DIR *d = opendir(path);
	struct dirent *e;
	while (d && n < 64 && (e = readdir(d)))
		if (entry_exists(e->d_name)) snprintf(names[n++], sizeof names[0], "%s", e->d_name);
	if (d) closedir(d);
	*count = n;
	int r = enum_room(buf, lpcb, n, &stride);
	if (r || stride < (int32_t)sizeof(struct rasentryname)) return r ? r : 632;
	for (int i = 0; i < n; i++) {
		struct rasentryname *en = (struct rasentryname *)(buf + i * stride);
		en->dwSize = stride;
		snprintf(en->szEntryName, sizeof en->szEntryName, "%s", names[i]);
	}
	return 0;
}
