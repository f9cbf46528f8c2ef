/* Stand-in for LibIDReader.dll, the device's second-generation ID card reader (called by
 * IDCardProc.IDCardReader in selrilio and IxteLix.Reader.IDCardReader in IxteLix).
 * The card "on the reader" is what a tester places under $STANDIN_DIR/idcard: fields.txt (UTF-8
 * key=value lines: name, sex code, nation code, birth, address, idno, police, start, end, and an
 * optional rfid in hex) and photo.jpg; no fields.txt = no card. $STANDIN_DIR/idcard/unplugged
 * makes InitReader fail; $STANDIN_DIR/samid.txt holds the SAM id.
 * The raw card buffer is the reader's frame: AA AA AA 96 69, length 0x0508, SW 00 00 90, text and
 * photo lengths (256, 1024), the UTF-16 text fields (space padded), the photo block (here the
 * photo as a JPEG of at most 1024 bytes) and the XOR of bytes 5..1293 at 1294.
 * IDCardInfo is the callers' Unicode struct; NATION_LEN is its Nation size: 16 (selrilio's
 * MAX_NATIONLEN 15, the default build) or 3 (IxteLix's MAX_NATIONLEN 2, libLibIDReader2.so, which
 * IxteLix.dll.config maps LibIDReader.dll to). */
#include <unistd.h>
#include <strings.h>
#include "imgio.h"

#ifndef NATION_LEN
#define NATION_LEN 16
#endif
#define FRAME_LEN 1295
#define TEXT_AT 14
#define PHOTO_AT 270
#define PHOTO_LEN 1024

/* IDCardInfo: Name, Sex, Nation, Birthday, Address, CardNo, Police, ValidStartDate, ValidEndDate,
 * AppendAddres, each a fixed number of UTF-16 characters with its terminator. */
static const int info_size[10] = { 16, 2, NATION_LEN, 9, 36, 19, 16, 9, 9, 36 };
enum { F_NAME, F_SEX, F_NATION, F_BIRTH, F_ADDR, F_IDNO, F_POLICE, F_START, F_END, F_APPEND };

/* The card's text fields: file key, characters in the frame. */
static const char *card_key[9] = { "name", "sex", "nation", "birth", "address", "idno", "police", "start", "end" };
static const int card_len[9] = { 15, 1, 2, 8, 35, 18, 15, 8, 8 };

static const char *nations[] = { "汉", "蒙古", "回", "藏", "维吾尔", "苗", "彝", "壮", "布依", "朝鲜",
	"满", "侗", "瑶", "白", "土家", "哈尼", "哈萨克", "傣", "黎", "傈僳", "佤", "畲", "高山", "拉祜", "水",
	"东乡", "纳西", "景颇", "柯尔克孜", "土", "达斡尔", "仫佬", "羌", "布朗", "撒拉", "毛南", "仡佬", "锡伯",
	"阿昌", "普米", "塔吉克", "怒", "乌孜别克", "俄罗斯", "鄂温克", "德昂", "保安", "裕固", "京", "塔塔尔",
	"独龙", "鄂伦春", "赫哲", "门巴", "珞巴", "基诺" };

static wchar16 *info_field(wchar16 *info, int f)
{
	for (int i = 0; i < f; i++) info += info_size[i];
	return info;
}

static void card_file(char *out, size_t n, const char *name)
{
	char rel[64];
	snprintf(rel, sizeof rel, "idcard/%s", name);
	standin_path(out, n, rel);
}

/* The placed photo, scaled to the card's 102x126 and encoded to fit the photo block. */
static int photo_block(unsigned char *block)
{
	char path[1024];
	long len;
	int w, h, ok = 0;
	card_file(path, sizeof path, "photo.jpg");
	unsigned char *jpg = read_file(path, &len), *rgb;
	if (!jpg || !(rgb = jpeg_decode(jpg, len, &w, &h))) { free(jpg); return 0; }
	unsigned char *small = malloc(102 * 126 * 3);
	for (int y = 0; y < 126; y++)
		for (int x = 0; x < 102; x++)
			memcpy(small + (y * 102 + x) * 3, rgb + ((size_t)(y * h / 126) * w + x * w / 102) * 3, 3);
	for (int q = 90; q > 0 && !ok; q -= 5) {
		unsigned long n;
		unsigned char *out = jpeg_encode(small, 102, 126, q, &n);
		if (out && n <= PHOTO_LEN) { memset(block, 0, PHOTO_LEN); memcpy(block, out, n); ok = 1; }
		free(out);
	}
	free(small); free(rgb); free(jpg);
	return ok;
}

/* Builds the frame of the placed card; with_photo 0 leaves the photo block empty. */
static int build_frame(unsigned char *fr, int with_photo)
{
	static const unsigned char head[14] = { 0xAA, 0xAA, 0xAA, 0x96, 0x69, 0x05, 0x08, 0x00, 0x00, 0x90, 0x01, 0x00, 0x04, 0x00 };
	char path[1024], val[512];
	card_file(path, sizeof path, "fields.txt");
	if (access(path, R_OK) != 0) return 0;
	memset(fr, 0, FRAME_LEN);
	memcpy(fr, head, sizeof head);
	wchar16 text[128];
	int at = 0;
	for (int i = 0; i < 128; i++) text[i] = ' ';
	for (int k = 0; k < 9; k++) {
		if (read_key(path, card_key[k], val, sizeof val))
			utf8_to_utf16(val, text + at, card_len[k]);
		at += card_len[k];
	}
	for (int i = 0; i < 128; i++) { fr[TEXT_AT + 2 * i] = text[i]; fr[TEXT_AT + 2 * i + 1] = text[i] >> 8; }
	if (with_photo && !photo_block(fr + PHOTO_AT)) return 0;
	for (int i = 5; i < FRAME_LEN - 1; i++) fr[FRAME_LEN - 1] ^= fr[i];
	return 1;
}

/* Fills IDCardInfo from the text of a frame. */
static void frame_to_info(const unsigned char *fr, wchar16 *info)
{
	char val[9][256];
	int at = 0;
	for (int k = 0; k < 9; k++) {
		wchar16 w[40];
		for (int i = 0; i < card_len[k]; i++) w[i] = fr[TEXT_AT + 2 * (at + i)] | fr[TEXT_AT + 2 * (at + i) + 1] << 8;
		w[card_len[k]] = 0;
		utf16_to_utf8(w, val[k], sizeof val[k]);
		for (int n = strlen(val[k]); n > 0 && val[k][n - 1] == ' '; n--) val[k][n - 1] = 0;
		at += card_len[k];
	}
	int sex = atoi(val[1]), nation = atoi(val[2]);
	const char *sexname = sex == 1 ? "男" : sex == 2 ? "女" : sex == 9 ? "未说明" : "未知";
	const char *nationname = nation >= 1 && nation <= 56 ? nations[nation - 1] : nation == 98 ? "外国血统" : "其他";
	const char *v[10] = { val[0], sexname, nationname, val[3], val[4], val[5], val[6], val[7], val[8], "" };
	for (int f = 0; f < 10; f++) put_wstr(info_field(info, f), info_size[f], v[f]);
}

/* Writes the frame's photo to file: BMP for a .bmp name, else the JPEG itself. */
static int write_photo(const char *file, const unsigned char *fr)
{
	char path[1024];
	int w, h, ok;
	snprintf(path, sizeof path, "%s", file);
	win_path(path);
	size_t n = strlen(path);
	if (n > 4 && strcasecmp(path + n - 4, ".bmp") == 0) {
		unsigned char *rgb = jpeg_decode(fr + PHOTO_AT, PHOTO_LEN, &w, &h);
		if (!rgb) return 0;
		ok = bmp_write(path, rgb, w, h);
		free(rgb);
		return ok;
	}
	return write_file(path, fr + PHOTO_AT, PHOTO_LEN);
}

int InitReader(unsigned char commPort)
{
	char path[1024];
	card_file(path, sizeof path, "unplugged");
	return access(path, F_OK) != 0;
}

void ReleaseReader(void)
{
}

static void sam_id(char *out, size_t n)
{
	char path[1024];
	standin_path(path, sizeof path, "samid.txt");
	FILE *f = fopen(path, "r");
	if (!f || !fgets(out, n, f)) snprintf(out, n, "05.01-20120101-0000000001-0000000001");
	if (f) fclose(f);
	out[strcspn(out, "\r\n")] = 0;
}

int ReadSAMID(const wchar16 *idFileName, wchar16 *samId, unsigned char idLen)
{
	char id[128], file[1024];
	sam_id(id, sizeof id);
	put_wbuf(samId, idLen, id);
	if (idFileName) {
		utf16_to_utf8(idFileName, file, sizeof file);
		win_path(file);
		return write_file(file, id, strlen(id));
	}
	return 1;
}

int ReadSAMIDToBuffer(const wchar16 *idFileName, wchar16 *samId, unsigned char idLen, unsigned char *buf, unsigned char *bufLen)
{
	char id[128];
	sam_id(id, sizeof id);
	if (buf && bufLen) {
		size_t n = strlen(id) < *bufLen ? strlen(id) : *bufLen;
		memcpy(buf, id, n);
		*bufLen = n;
	}
	return ReadSAMID(idFileName, samId, idLen);
}

int ResetSAM(void)
{
	return 1;
}

int GetSAMStatus(unsigned char *stat)
{
	if (stat) { stat[0] = 0x00; stat[1] = 0x00; stat[2] = 0x90; }
	return 1;
}

int ReadIDCard(const char *imageFileName, wchar16 *info)
{
	unsigned char fr[FRAME_LEN];
	if (!build_frame(fr, 1)) return 0;
	frame_to_info(fr, info);
	return imageFileName ? write_photo(imageFileName, fr) : 1;
}

int ReadIDCardNoPic(const char *imageFileName, wchar16 *info, char *msg)
{
	unsigned char fr[FRAME_LEN];
	int ok = build_frame(fr, 0);
	if (ok) frame_to_info(fr, info);
	if (msg) strcpy(msg, ok ? "OK" : "NO CARD");
	return ok;
}

/* Two forms share this entry: (imageFileName, IDCardInfo *, IDCardInfoBuffer *) and
 * (byte *buffer, ushort length); a length is never a valid pointer. */
int ReadIDCardToBuffer(void *a, uintptr_t b, unsigned char *buff)
{
	unsigned char fr[FRAME_LEN];
	char file[1024];
	if (b < 0x10000) {
		if (b < FRAME_LEN || !build_frame(fr, 1)) return 0;
		memcpy(a, fr, FRAME_LEN);
		return 1;
	}
	if (!build_frame(fr, 1)) return 0;
	frame_to_info(fr, (wchar16 *)b);
	memcpy(buff, fr, FRAME_LEN);
	buff[2048] = FRAME_LEN & 0xFF;
	buff[2049] = FRAME_LEN >> 8;
	if (!a) return 1;
	utf16_to_utf8(a, file, sizeof file);
	return write_photo(file, fr);
}

int DataToPic(const wchar16 *imageFileName, wchar16 *info, const unsigned char *buf, int len)
{
	static const unsigned char head[5] = { 0xAA, 0xAA, 0xAA, 0x96, 0x69 };
	char file[1024];
	unsigned char x = 0;
	if (!buf || len < FRAME_LEN - 1 || memcmp(buf, head, 5) != 0) return 0;
	if (len >= FRAME_LEN) {
		for (int i = 5; i < FRAME_LEN; i++) x ^= buf[i];
		if (x != 0) return 0;
	}
	frame_to_info(buf, info);
	utf16_to_utf8(imageFileName, file, sizeof file);
	return write_photo(file, buf);
}

/* Fills Birthday and Sex from CardNo (15 or 18 digits, the 18th a check character). */
int ParseIDCard(wchar16 *info)
{
	static const int weight[17] = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
	char no[64], birth[16];
	utf16_to_utf8(info_field(info, F_IDNO), no, sizeof no);
	size_t n = strlen(no);
	if (n != 15 && n != 18) return 0;
	for (size_t i = 0; i < n; i++)
		if ((no[i] < '0' || no[i] > '9') && !(i == 17 && (no[i] == 'X' || no[i] == 'x'))) return 0;
	if (n == 18) {
		int sum = 0;
		for (int i = 0; i < 17; i++) sum += (no[i] - '0') * weight[i];
		if ("10X98765432"[sum % 11] != (no[17] == 'x' ? 'X' : no[17])) return 0;
		snprintf(birth, sizeof birth, "%.8s", no + 6);
	} else
		snprintf(birth, sizeof birth, "19%.6s", no + 6);
	put_wstr(info_field(info, F_BIRTH), info_size[F_BIRTH], birth);
	put_wstr(info_field(info, F_SEX), info_size[F_SEX], (no[n == 18 ? 16 : 14] - '0') % 2 ? "男" : "女");
	return 1;
}

int GetRFID(uint32_t *id)
{
	char path[1024], val[64];
	card_file(path, sizeof path, "fields.txt");
	if (access(path, R_OK) != 0) return -1;
	if (read_key(path, "rfid", val, sizeof val)) *id = strtoul(val, NULL, 16);
	else {
		uint32_t h = 2166136261u;
		if (read_key(path, "idno", val, sizeof val))
			for (char *p = val; *p; p++) h = (h ^ (unsigned char)*p) * 16777619u;
		*id = h;
	}
	return 0;
}
