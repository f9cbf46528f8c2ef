/* Shared image helpers of the native device stand-ins: JPEG through libjpeg, 24-bit BMP files,
 * RGB pixels top row first. Included by the stand-in sources. */
#ifndef IMGIO_H
#define IMGIO_H
#include <setjmp.h>
#include "standin.h"
#include <jpeglib.h>

struct jerr { struct jpeg_error_mgr mgr; jmp_buf jb; };
static inline void jerr_exit(j_common_ptr c) { longjmp(((struct jerr *)c->err)->jb, 1); }

/* Decodes a JPEG in memory to RGB; returns the pixels (malloc) or NULL. */
static inline unsigned char *jpeg_decode(const unsigned char *buf, long len, int *w, int *h)
{
	struct jpeg_decompress_struct c;
	struct jerr e;
	unsigned char *volatile rgb = NULL;
	c.err = jpeg_std_error(&e.mgr);
	e.mgr.error_exit = jerr_exit;
	if (setjmp(e.jb)) { jpeg_destroy_decompress(&c); free(rgb); return NULL; }
	jpeg_create_decompress(&c);
	jpeg_mem_src(&c, buf, len);
	jpeg_read_header(&c, TRUE);
	c.out_color_space = JCS_RGB;
	jpeg_start_decompress(&c);
	*w = c.output_width; *h = c.output_height;
	rgb = malloc((size_t)*w * *h * 3);
	while (c.output_scanline < c.output_height) {
		JSAMPROW row = rgb + (size_t)c.output_scanline * *w * 3;
		jpeg_read_scanlines(&c, &row, 1);
	}
	jpeg_finish_decompress(&c);
	jpeg_destroy_decompress(&c);
	return rgb;
}

/* Encodes RGB as JPEG at quality q; returns the bytes (malloc) and their length, or NULL. */
static inline unsigned char *jpeg_encode(const unsigned char *rgb, int w, int h, int q, unsigned long *len)
{
	struct jpeg_compress_struct c;
	struct jerr e;
	unsigned char *out = NULL;
	*len = 0;
	c.err = jpeg_std_error(&e.mgr);
	e.mgr.error_exit = jerr_exit;
	if (setjmp(e.jb)) { jpeg_destroy_compress(&c); free(out); return NULL; }
	jpeg_create_compress(&c);
	jpeg_mem_dest(&c, &out, len);
	c.image_width = w; c.image_height = h;
	c.input_components = 3; c.in_color_space = JCS_RGB;
	jpeg_set_defaults(&c);
	jpeg_set_quality(&c, q, TRUE);
	c.optimize_coding = TRUE;
	jpeg_start_compress(&c, TRUE);
	while (c.next_scanline < c.image_height) {
		JSAMPROW row = (JSAMPROW)rgb + (size_t)c.next_scanline * w * 3;
		jpeg_write_scanlines(&c, &row, 1);
	}
	jpeg_finish_compress(&c);
	jpeg_destroy_compress(&c);
	return out;
}

static inline void le16(unsigned char *p, unsigned v) { p[0] = v; p[1] = v >> 8; }
static inline void le32(unsigned char *p, unsigned v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }
static inline unsigned rd16(const unsigned char *p) { return p[0] | p[1] << 8; }
static inline unsigned rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (unsigned)p[3] << 24; }

/* Writes RGB as a 24-bit bottom-up BMP file; 1 on success. */
static inline int bmp_write(const char *path, const unsigned char *rgb, int w, int h)
{
	int stride = (w * 3 + 3) & ~3;
	long size = 54 + (long)stride * h;
	unsigned char *b = calloc(1, size);
	b[0] = 'B'; b[1] = 'M'; le32(b + 2, size); le32(b + 10, 54);
	le32(b + 14, 40); le32(b + 18, w); le32(b + 22, h); le16(b + 26, 1); le16(b + 28, 24);
	le32(b + 34, stride * h); le32(b + 38, 2835); le32(b + 42, 2835);
	for (int y = 0; y < h; y++)
		for (int x = 0; x < w; x++) {
			const unsigned char *s = rgb + ((size_t)y * w + x) * 3;
			unsigned char *d = b + 54 + (long)(h - 1 - y) * stride + x * 3;
			d[0] = s[2]; d[1] = s[1]; d[2] = s[0];
		}
	int ok = write_file(path, b, size);
	free(b);
	return ok;
}

/* Reads an uncompressed 8, 24 or 32-bit BMP file to RGB; NULL if it is not one. */
static inline unsigned char *bmp_read(const char *path, int *w, int *h)
{
	long len;
	unsigned char *b = read_file(path, &len);
	if (!b) return NULL;
	if (len < 54 || b[0] != 'B' || b[1] != 'M') { free(b); return NULL; }
	unsigned off = rd32(b + 10), hdr = rd32(b + 14), bpp = rd16(b + 28), comp = rd32(b + 30);
	int sw = (int)rd32(b + 18), sh = (int)rd32(b + 22), topdown = sh < 0;
	if (topdown) sh = -sh;
	int stride = ((sw * (int)bpp + 31) / 32) * 4;
	if (sw <= 0 || sh <= 0 || (bpp != 8 && bpp != 24 && bpp != 32) || (comp != 0 && comp != 3)
		|| off + (long)stride * sh > len) { free(b); return NULL; }
	const unsigned char *pal = b + 14 + hdr;
	unsigned char *rgb = malloc((size_t)sw * sh * 3);
	for (int y = 0; y < sh; y++) {
		const unsigned char *row = b + off + (long)(topdown ? y : sh - 1 - y) * stride;
		for (int x = 0; x < sw; x++) {
			const unsigned char *s = bpp == 8 ? pal + row[x] * 4 : row + x * (bpp / 8);
			unsigned char *d = rgb + ((size_t)y * sw + x) * 3;
			d[0] = s[2]; d[1] = s[1]; d[2] = s[0];
		}
	}
	free(b);
	*w = sw; *h = sh;
	return rgb;
}

/* JPEG file to BMP file; 1 on success. */
static inline int jpeg_file_to_bmp(const char *jpg, const char *bmp)
{
	long len;
	int w, h, ok = 0;
	unsigned char *buf = read_file(jpg, &len), *rgb;
	if (buf && (rgb = jpeg_decode(buf, len, &w, &h))) {
		ok = bmp_write(bmp, rgb, w, h);
		free(rgb);
	}
	free(buf);
	return ok;
}
#endif
