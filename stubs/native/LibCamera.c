/* Stand-in for LibCamera.dll, the device camera (called by IxteLix.Interopt.Camera). The camera
 * sees the picture a tester places as $STANDIN_DIR/camera/scene.jpg. The image rectangle is the
 * part of the scene taken (default: all of it), the image info the size and depth of the frames
 * given (default: the rectangle's size, 24 bits); GetCameraImage gives the raw frame (top row
 * first, BGR, or RGB565 at 16 bits, BGRA at 32), SnapShot writes it as a BMP file. The flashlight
 * is recorded in $STANDIN_DIR/camera/flashlight (1 or 0). Every call but StartCameraAPI fails
 * while the camera is not started. */
#include "imgio.h"

struct info { uint32_t w, h, bpp; };
struct rect { uint32_t left, top, right, bottom; };

static int started;
static unsigned char regs[256];
static struct info info;
static struct rect rc;

/* The scene, 0 if none is placed. */
static unsigned char *scene(int *w, int *h)
{
	char path[1024];
	long len;
	standin_path(path, sizeof path, "camera/scene.jpg");
	unsigned char *jpg = read_file(path, &len);
	if (!jpg) return NULL;
	unsigned char *rgb = jpeg_decode(jpg, len, w, h);
	free(jpg);
	return rgb;
}

/* The frame: the rectangle of the scene scaled to the image size, RGB. */
static unsigned char *frame(void)
{
	int w, h;
	unsigned char *s = scene(&w, &h);
	if (!s) return NULL;
	struct rect r = rc;
	if (r.right == 0 && r.bottom == 0) { r.right = w; r.bottom = h; }
	uint32_t fw = info.w ? info.w : r.right - r.left, fh = info.h ? info.h : r.bottom - r.top;
	if (r.right > (uint32_t)w || r.bottom > (uint32_t)h || fw == 0 || fh == 0) { free(s); return NULL; }
	unsigned char *f = malloc((size_t)fw * fh * 3);
	for (uint32_t y = 0; y < fh; y++)
		for (uint32_t x = 0; x < fw; x++)
			memcpy(f + ((size_t)y * fw + x) * 3,
				s + ((size_t)(r.top + y * (r.bottom - r.top) / fh) * w + r.left + x * (r.right - r.left) / fw) * 3, 3);
	free(s);
	info.w = fw; info.h = fh;
	return f;
}

int StartCameraAPI(void)
{
	if (started) return 0;
	started = 1;
	memset(&info, 0, sizeof info);
	info.bpp = 24;
	memset(&rc, 0, sizeof rc);
	return 1;
}

int StopCameraAPI(void)
{
	if (!started) return 0;
	started = 0;
	return 1;
}

int SetCameraFlashlight(int isOn)
{
	if (!started) return 0;
	record("camera/flashlight", 0, "%d", isOn ? 1 : 0);
	return 1;
}

int GetCameraVersion(uint16_t *ver)
{
	if (!started) return 0;
	*ver = 0x0100;
	return 1;
}

int SetCameraRegister(unsigned char addr, unsigned char data)
{
	if (!started) return 0;
	regs[addr] = data;
	return 1;
}

int GetCameraRegister(unsigned char addr, unsigned char *data)
{
	if (!started) return 0;
	*data = regs[addr];
	return 1;
}

int GetCameraImageInfo(struct info *p)
{
	int w, h;
	unsigned char *s;
	if (!started) return 0;
	*p = info;
	if (!p->w || !p->h) {
		if (!(s = scene(&w, &h))) return 0;
		free(s);
		p->w = rc.right || rc.bottom ? rc.right - rc.left : (uint32_t)w;
		p->h = rc.right || rc.bottom ? rc.bottom - rc.top : (uint32_t)h;
	}
	return 1;
}

int SetCameraImageInfo(const struct info *p)
{
	if (!started || p->w == 0 || p->h == 0 || (p->bpp != 16 && p->bpp != 24 && p->bpp != 32)) return 0;
	info = *p;
	return 1;
}

int SetCameraImageRect(struct rect r)
{
	int w, h;
	unsigned char *s;
	if (!started || r.right <= r.left || r.bottom <= r.top || !(s = scene(&w, &h))) return 0;
	free(s);
	if (r.right > (uint32_t)w || r.bottom > (uint32_t)h) return 0;
	rc = r;
	return 1;
}

int GetCameraImageRect(struct rect *p)
{
	if (!started) return 0;
	*p = rc;
	if (!rc.right && !rc.bottom) {
		int w, h;
		unsigned char *s = scene(&w, &h);
		if (!s) return 0;
		free(s);
		p->right = w; p->bottom = h;
	}
	return 1;
}

int GetCameraImage(unsigned char *buf, uint32_t n)
{
	if (!started) return 0;
	struct info keep = info;
	unsigned char *f = frame();
	uint32_t px = info.w * info.h, bytes = info.bpp / 8;
	info = keep;
	if (!f) return 0;
	if (n < px * bytes) { free(f); return 0; }
	for (uint32_t i = 0; i < px; i++) {
		unsigned char *s = f + i * 3, *d = buf + i * bytes;
		if (bytes == 2) {
			unsigned v = (s[0] >> 3) << 11 | (s[1] >> 2) << 5 | s[2] >> 3;
			d[0] = v; d[1] = v >> 8;
		} else {
			d[0] = s[2]; d[1] = s[1]; d[2] = s[0];
			if (bytes == 4) d[3] = 0xFF;
		}
	}
	free(f);
	return 1;
}

int SnapShot(const char *bmpfile)
{
	char path[1024];
	if (!started || !bmpfile) return 0;
	struct info keep = info;
	unsigned char *f = frame();
	int ok = f && (snprintf(path, sizeof path, "%s", bmpfile), win_path(path), bmp_write(path, f, info.w, info.h));
	info = keep;
	free(f);
	return ok;
}
