/* Shared code of the two UHF reader stand-ins (LibUHFReader4421.c, LibUHFReaderM9.c), which differ
 * in their folder (UHF_DIR) and bank numbers (BANK_*). The tag in the field is
 * $STANDIN_DIR/<UHF_DIR>/tag.txt, lines of hex: epc, tid, user, reserved (the passwords, 8 bytes);
 * no tag.txt = no tag. Gen2 blocks are 16-bit words; the EPC bank is CRC-16, PC, then the EPC.
 * Writes change tag.txt; the TID bank is read-only. The reader must be opened (MyInitReader);
 * $STANDIN_DIR/<UHF_DIR>/unplugged makes that fail. */
#include <unistd.h>
#include <ctype.h>
#include "standin.h"

enum { B_RESERVED, B_EPC, B_TID, B_USER };
static const char *bank_key[4] = { "reserved", "epc", "tid", "user" };
static int opened;

struct tag { unsigned char b[4][512]; int len[4]; };

static void tag_path(char *out, size_t n, const char *name)
{
	char rel[64];
	snprintf(rel, sizeof rel, "%s/%s", UHF_DIR, name);
	standin_path(out, n, rel);
}

static int hex_bytes(const char *s, unsigned char *out, int max)
{
	int n = 0;
	while (*s && n < max) {
		if (!isxdigit((unsigned char)s[0]) || !isxdigit((unsigned char)s[1])) { s++; continue; }
		char h[3] = { s[0], s[1], 0 };
		out[n++] = strtoul(h, NULL, 16);
		s += 2;
	}
	return n;
}

/* The tag in the field, with its EPC bank built as CRC-16, PC and EPC; 0 if none. */
static int load_tag(struct tag *t)
{
	char path[1024], val[1100];
	unsigned char epc[64];
	tag_path(path, sizeof path, "tag.txt");
	if (access(path, R_OK) != 0) return 0;
	memset(t, 0, sizeof *t);
	for (int k = 0; k < 4; k++)
		t->len[k] = read_key(path, bank_key[k], val, sizeof val) ? hex_bytes(val, t->b[k], 512) : 0;
	if (t->len[B_RESERVED] < 8) t->len[B_RESERVED] = 8;
	int n = t->len[B_EPC] & ~1;
	memcpy(epc, t->b[B_EPC], n);
	unsigned pc = (n / 2) << 11, crc = 0xFFFF;
	t->b[B_EPC][2] = pc >> 8; t->b[B_EPC][3] = pc;
	memcpy(t->b[B_EPC] + 4, epc, n);
	for (int i = 2; i < 4 + n; i++) {
		crc ^= t->b[B_EPC][i] << 8;
		for (int j = 0; j < 8; j++) crc = crc & 0x8000 ? (crc << 1) ^ 0x1021 : crc << 1;
	}
	crc = ~crc & 0xFFFF;
	t->b[B_EPC][0] = crc >> 8; t->b[B_EPC][1] = crc;
	t->len[B_EPC] = 4 + n;
	return 1;
}

static void save_tag(const struct tag *t)
{
	char path[1024];
	tag_path(path, sizeof path, "tag.txt");
	FILE *f = fopen(path, "w");
	if (!f) return;
	for (int k = 0; k < 4; k++) {
		int from = k == B_EPC ? 4 : 0;
		fprintf(f, "%s=", bank_key[k]);
		for (int i = from; i < t->len[k]; i++) fprintf(f, "%02X", t->b[k][i]);
		fputc('\n', f);
	}
	fclose(f);
}

static int bank_of(int code)
{
	return code == BANK_RESERVED ? B_RESERVED : code == BANK_EPC ? B_EPC : code == BANK_TID ? B_TID : code == BANK_USER ? B_USER : -1;
}

int MyInitReader(void)
{
	char path[1024];
	tag_path(path, sizeof path, "unplugged");
	opened = access(path, F_OK) != 0;
	return opened;
}

void MyCloseReader(void)
{
	opened = 0;
}

int MyReadTagID(unsigned char *TagId, int *IdLen)
{
	struct tag t;
	if (!opened || !load_tag(&t)) return 0;
	*IdLen = t.len[B_EPC] - 4;
	memcpy(TagId, t.b[B_EPC] + 4, *IdLen);
	return 1;
}

int MyReadTagGen2(int bank, int start, int blocks, unsigned char *data)
{
	struct tag t;
	int k = bank_of(bank);
	if (!opened || k < 0 || start < 0 || blocks <= 0 || !load_tag(&t) || (start + blocks) * 2 > t.len[k]) return 0;
	memcpy(data, t.b[k] + start * 2, blocks * 2);
	return 1;
}

int MyWriteTagGen2(int bank, int start, int blocks, const unsigned char *data)
{
	struct tag t;
	int k = bank_of(bank);
	if (!opened || k < 0 || k == B_TID || start < 0 || blocks <= 0 || !load_tag(&t)) return 0;
	int end = (start + blocks) * 2;
	/* The EPC bank takes an EPC of any length from word 2 on; the CRC and PC follow from it. */
	if (k == B_EPC ? start < 2 || end > 512 : end > t.len[k]) return 0;
	memcpy(t.b[k] + start * 2, data, blocks * 2);
	if (k == B_EPC && end > t.len[k]) t.len[k] = end;
	save_tag(&t);
	return 1;
}

/* The driver's debug call: copies c into str and sets b from a. */
int test(char *str, int a, int *b, const char *c)
{
	if (str && c) strcpy(str, c);
	if (b) *b = a;
	return 1;
}
