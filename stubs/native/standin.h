/* Shared helpers of the native device stand-ins: the state folder ($STANDIN_DIR, default
 * /tmp/standin), Windows paths, UTF-16 text and small files. Included by the stand-in sources. */
#ifndef STANDIN_H
#define STANDIN_H
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <errno.h>
#include <sys/stat.h>

typedef uint16_t wchar16;

static inline const char *standin_dir(void)
{
	const char *d = getenv("STANDIN_DIR");
	return (d && *d) ? d : "/tmp/standin";
}

/* mkdir -p of the folder part of path */
static inline void make_parent(const char *path)
{
	char tmp[1024];
	snprintf(tmp, sizeof tmp, "%s", path);
	for (char *p = tmp + 1; *p; p++)
		if (*p == '/') { *p = 0; mkdir(tmp, 0777); *p = '/'; }
}

/* $STANDIN_DIR/<rel> */
static inline void standin_path(char *out, size_t n, const char *rel)
{
	snprintf(out, n, "%s/%s", standin_dir(), rel);
}

/* A Windows path as the caller passes it ("\Flash Disk\x.jpg") to a path here ("/Flash Disk/x.jpg"). */
static inline void win_path(char *s)
{
	for (; *s; s++) if (*s == '\\') *s = '/';
}

static inline unsigned char *read_file(const char *path, long *len)
{
	FILE *f = fopen(path, "rb");
	if (!f) return NULL;
	fseek(f, 0, SEEK_END);
	long n = ftell(f);
	fseek(f, 0, SEEK_SET);
	unsigned char *buf = malloc(n + 1);
	if (fread(buf, 1, n, f) != (size_t)n) { free(buf); fclose(f); return NULL; }
	buf[n] = 0;
	fclose(f);
	*len = n;
	return buf;
}

static inline int write_file(const char *path, const void *buf, long len)
{
	make_parent(path);
	FILE *f = fopen(path, "wb");
	if (!f) return 0;
	int ok = fwrite(buf, 1, len, f) == (size_t)len;
	return fclose(f) == 0 && ok;
}

/* Writes one line of text to $STANDIN_DIR/<rel> (replacing it, or appending when append is set). */
static inline void record(const char *rel, int append, const char *fmt, ...)
	__attribute__((format(printf, 3, 4)));
#include <stdarg.h>
static inline void record(const char *rel, int append, const char *fmt, ...)
{
	char path[1024];
	standin_path(path, sizeof path, rel);
	make_parent(path);
	FILE *f = fopen(path, append ? "a" : "w");
	if (!f) return;
	va_list ap;
	va_start(ap, fmt);
	vfprintf(f, fmt, ap);
	va_end(ap);
	fputc('\n', f);
	fclose(f);
}

/* UTF-16 (the caller's Unicode strings) to UTF-8, into out of n bytes. */
static inline void utf16_to_utf8(const wchar16 *s, char *out, size_t n)
{
	size_t o = 0;
	if (!s) { out[0] = 0; return; }
	for (; *s && o + 4 < n; s++) {
		uint32_t c = *s;
		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) {
			c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00);
			s++;
		}
		if (c < 0x80) out[o++] = c;
		else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
		else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
		else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
	}
	out[o] = 0;
}

/* UTF-8 to UTF-16: at most max characters are written; returns the count (no terminator added). */
static inline int utf8_to_utf16(const char *s, wchar16 *out, int max)
{
	const unsigned char *p = (const unsigned char *)s;
	int n = 0;
	while (*p && n < max) {
		uint32_t c;
		if (*p < 0x80) c = *p++;
		else if ((*p & 0xE0) == 0xC0) { c = (*p++ & 0x1F) << 6; c |= *p ? (*p++ & 0x3F) : 0; }
		else if ((*p & 0xF0) == 0xE0) { c = (*p++ & 0x0F) << 12; c |= *p ? (*p++ & 0x3F) << 6 : 0; c |= *p ? (*p++ & 0x3F) : 0; }
		else { c = (*p++ & 0x07) << 18; for (int k = 12; k >= 0 && *p; k -= 6) c |= (*p++ & 0x3F) << k; }
		if (c >= 0x10000) {
			if (n + 2 > max) break;
			c -= 0x10000;
			out[n++] = 0xD800 + (c >> 10);
			out[n++] = 0xDC00 + (c & 0x3FF);
		} else out[n++] = c;
	}
	return n;
}

/* A fixed-size UTF-16 string field of size characters, cut to fit with its terminator. */
static inline void put_wstr(wchar16 *field, int size, const char *utf8)
{
	memset(field, 0, size * 2);
	utf8_to_utf16(utf8, field, size - 1);
}

/* A UTF-16 string into a caller's buffer of cap characters (with terminator). */
static inline void put_wbuf(wchar16 *buf, int cap, const char *utf8)
{
	if (!buf || cap <= 0) return;
	buf[utf8_to_utf16(utf8, buf, cap - 1)] = 0;
}

/* The value of key in a file of key=value lines (UTF-8) into out; 1 if found. */
static inline int read_key(const char *path, const char *key, char *out, size_t n)
{
	FILE *f = fopen(path, "r");
	char line[1024];
	size_t kl = strlen(key);
	int found = 0;
	if (!f) return 0;
	while (!found && fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (strncmp(line, key, kl) == 0 && line[kl] == '=') {
			snprintf(out, n, "%s", line + kl + 1);
			found = 1;
		}
	}
	fclose(f);
	return found;
}
#endif
