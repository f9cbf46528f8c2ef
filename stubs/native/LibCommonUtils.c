/* Stand-in for LibCommonUtils.dll, the device's utility library (called by
 * IxteLix.CommonUtils.CommonUtils, which the terminal calls as InteroptDll.CommonUtils).
 * GPIO pin levels are kept in $STANDIN_DIR/gpio/<pin> (1 or 0). What the screen and system calls
 * ask for is recorded, one file each, in $STANDIN_DIR/system: sip ("1 <index>" or "0"), cursor,
 * kbhook, fullscreen (1 or 0), clock (the time asked), rotation, calibrate, patch, reboot (the
 * mode). The clock is not set on this machine. There is no modem: the dial-up calls fail. The
 * machine number is /etc/machine-id; the MAC is that of the first network interface that is up.
 * BmpToJpeg and JpegToBmp convert with libjpeg and return 0 on success. */
#include <net/if.h>
#include <ctype.h>
#include "imgio.h"

static int gpio(unsigned pin, int level)
{
	char rel[64];
	snprintf(rel, sizeof rel, "gpio/%u", pin);
	record(rel, 0, "%d", level);
	return 1;
}

int SetGpioPort(unsigned dwGpioIndex) { return gpio(dwGpioIndex, 1); }
int ClearGpioPort(unsigned dwGpioIndex) { return gpio(dwGpioIndex, 0); }

void OpenSip(void *hWnd, int nSIPIndex) { record("system/sip", 0, "1 %d", nSIPIndex); }
void CloseSip(void) { record("system/sip", 0, "0"); }
void MyShowCursor(void) { record("system/cursor", 0, "1"); }
void MyHideCursor(void) { record("system/cursor", 0, "0"); }
int InstallKBHook(void *hInst) { record("system/kbhook", 0, "1"); return 1; }
void UnInstallKBHook(void) { record("system/kbhook", 0, "0"); }
void FullScreen(int bOnOff) { record("system/fullscreen", 0, "%d", bOnOff ? 1 : 0); }
int PatchSystem(void) { record("system/patch", 0, "1"); return 1; }
void RebootSystem(int nRebootMode) { record("system/reboot", 0, "%d", nRebootMode); }
int TouchCalibrateTools(void) { record("system/calibrate", 0, "1"); return 1; }
int DisplayRotation(int nRotation) { record("system/rotation", 0, "%d", nRotation); return 1; }

/* As SetLocalTime: a date that does not exist is refused. */
int SetLocalTimeEx(unsigned short y, unsigned short mo, unsigned short d, unsigned short h, unsigned short mi, unsigned short s)
{
	static const int days[12] = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	int leap = (y % 4 == 0 && y % 100 != 0) || y % 400 == 0;
	if (y < 1601 || mo < 1 || mo > 12 || d < 1 || d > days[mo - 1] || (mo == 2 && d == 29 && !leap)
		|| h > 23 || mi > 59 || s > 59)
		return 0;
	record("system/clock", 0, "%04u-%02u-%02u %02u:%02u:%02u", y, mo, d, h, mi, s);
	return 1;
}

int GetConnectCount(int *dwNumConnections) { *dwNumConnections = 0; return 1; }
int RunRasDial(void *hDlgWnd, const char *phone, const char *user, const char *pw) { return 0; }
int MakeRasDial(void *hDlgWnd, const char *phone, const char *user, const char *pw) { return 0; }
int MakeRasDial2(void *hDlgWnd, const char *phone, const char *user, const char *pw, const char *modem) { return 0; }
unsigned CloseRasConnections(void) { return 0; }

int GetMichineNo(char *sMichineNo, int nLen)
{
	char id[64];
	FILE *f = fopen("/etc/machine-id", "r");
	if (!f) return 0;
	int ok = fgets(id, sizeof id, f) != NULL;
	fclose(f);
	if (!ok || nLen <= 0) return 0;
	id[strcspn(id, "\r\n")] = 0;
	for (char *p = id; *p; p++) *p = toupper((unsigned char)*p);
	snprintf(sMichineNo, nLen, "%s", id);
	return 1;
}

int GetMichineEthMAC(char *sEthMAC, int nLen)
{
	struct if_nameindex *ifs = if_nameindex(), *i;
	int ok = 0;
	for (i = ifs; i && i->if_index && !ok; i++) {
		char path[300], mac[64];
		unsigned flags = 0;
		long n;
		snprintf(path, sizeof path, "/sys/class/net/%s/flags", i->if_name);
		unsigned char *t = read_file(path, &n);
		if (t) { flags = strtoul((char *)t, NULL, 16); free(t); }
		if (!(flags & IFF_UP) || (flags & IFF_LOOPBACK)) continue;
		snprintf(path, sizeof path, "/sys/class/net/%s/address", i->if_name);
		FILE *f = fopen(path, "r");
		if (!f) continue;
		if (fgets(mac, sizeof mac, f) && strlen(mac) >= 17 && strncmp(mac, "00:00:00:00:00:00", 17) != 0) {
			mac[17] = 0;
			for (char *p = mac; *p; p++) *p = toupper((unsigned char)*p);
			snprintf(sEthMAC, nLen, "%s", mac);
			ok = 1;
		}
		fclose(f);
	}
	if (ifs) if_freenameindex(ifs);
	return ok;
}

int BmpToJpeg(const char *lpOutFile, const char *lpInFile, int nQuality)
{
	char in[1024], out[1024];
	int w, h, ok = 0;
	unsigned long n;
	snprintf(in, sizeof in, "%s", lpInFile); win_path(in);
	snprintf(out, sizeof out, "%s", lpOutFile); win_path(out);
	unsigned char *rgb = bmp_read(in, &w, &h), *jpg;
	if (rgb && (jpg = jpeg_encode(rgb, w, h, nQuality, &n))) {
		ok = write_file(out, jpg, n);
		free(jpg);
	}
	free(rgb);
	return ok ? 0 : -1;
}

int JpegToBmp(const char *lpBmpFile, const char *lpJpegFile)
{
	char in[1024], out[1024];
	snprintf(in, sizeof in, "%s", lpJpegFile); win_path(in);
	snprintf(out, sizeof out, "%s", lpBmpFile); win_path(out);
	return jpeg_file_to_bmp(in, out) ? 0 : -1;
}
