/*
 * Stand-in for I2Clib.dll, the contact smart card (IC/PSAM) reader of the terminal, as
 * IxteLix.Reader.SmartCardReader calls it: sccwarmrest, sccsenddata, sccrecvrespon.
 * Slots 1 to 3 come in as the zero-based index 0 to 2. A card sits in slot N when the folder
 * $STANDIN_DIR/smartcard/N exists (STANDIN_DIR defaults to /tmp/standin). Its ATR is the hex
 * text of the file "atr" there (a default when absent); its elementary files are the files there
 * named by their four-hex-digit file id (e.g. 0015). After a reset the card answers SELECT by
 * file id (3F00 is the MF), GET CHALLENGE and READ BINARY of the selected file, and others with
 * the status words a card gives.
 * Results: sccwarmrest true when a card answered; sccsenddata 1 when the command was taken;
 * sccrecvrespon the byte count of the answer; -1 no card in the slot, -2 nothing to receive.
 */
#include "standin.h"

#define SLOTS 3

static unsigned char resp[SLOTS][300];
static int resplen[SLOTS];
static int powered[SLOTS];
static char selected[SLOTS][5];

/* The card's folder, or a file in it, into path; 0 when the slot holds no card. */
static int card_path(unsigned idx, const char *file, char *path, size_t n)
{
	struct stat st;
	char d[512];

	if (idx >= SLOTS)
		return 0;
	snprintf(d, sizeof d, "%s/smartcard/%u", standin_dir(), idx + 1);
	if (stat(d, &st) != 0 || !S_ISDIR(st.st_mode))
		return 0;
	snprintf(path, n, "%s/%s", d, file);
	return 1;
}

static void answer(unsigned idx, const unsigned char *data, int len, int sw)
{
	if (len > 0)
		memcpy(resp[idx], data, len);
	resp[idx][len] = sw >> 8;
	resp[idx][len + 1] = sw & 0xFF;
	resplen[idx] = len + 2;
}

int sccwarmrest(unsigned idx)
{
	char path[600];
	unsigned char atr[33];
	unsigned int b;
	int n = 0;
	FILE *f;

	if (!card_path(idx, "atr", path, sizeof path)) {
		if (idx < SLOTS)
			powered[idx] = 0, resplen[idx] = 0;
		return 0;
	}
	if ((f = fopen(path, "r")) != NULL) {
		while (n < 33 && fscanf(f, " %2x", &b) == 1)
			atr[n++] = b;
		fclose(f);
	}
	if (n == 0) {
		static const unsigned char def[] = { 0x3B, 0x68, 0x00, 0x00, 0x00, 0x73, 0xC8, 0x40, 0x00, 0x00, 0x90, 0x00 };
		memcpy(atr, def, n = sizeof def);
	}
	memcpy(resp[idx], atr, n);
	resplen[idx] = n;
	powered[idx] = 1;
	strcpy(selected[idx], "3F00");
	return 1;
}

int sccsenddata(unsigned idx, const unsigned char *apdu, int len)
{
	char path[600];
	unsigned char data[256];
	int i, le;
	FILE *f;

	if (!card_path(idx, "", path, sizeof path))
		return -1;
	if (!powered[idx])
		return -2;
	le = len > 4 ? apdu[len - 1] : 0;
	if (apdu[0] != 0x00) {
		answer(idx, NULL, 0, 0x6E00);
	} else if (apdu[1] == 0xA4) {           /* SELECT by file id */
		char fid[5];
		struct stat st;
		if (len < 7 || apdu[4] != 2) {
			answer(idx, NULL, 0, 0x6700);
			return 1;
		}
		snprintf(fid, sizeof fid, "%02X%02X", apdu[5], apdu[6]);
		card_path(idx, fid, path, sizeof path);
		if (strcmp(fid, "3F00") != 0 && stat(path, &st) != 0) {
			answer(idx, NULL, 0, 0x6A82);
			return 1;
		}
		strcpy(selected[idx], fid);
		answer(idx, NULL, 0, 0x9000);
	} else if (apdu[1] == 0x84) {           /* GET CHALLENGE */
		if (len != 5 || le == 0) {
			answer(idx, NULL, 0, 0x6700);
			return 1;
		}
		f = fopen("/dev/urandom", "rb");
		if (f == NULL || fread(data, 1, le, f) != (size_t)le)
			for (i = 0; i < le; i++)
				data[i] = rand();
		if (f)
			fclose(f);
		answer(idx, data, le, 0x9000);
	} else if (apdu[1] == 0xB0) {           /* READ BINARY of the selected EF */
		long off = ((apdu[2] & 0x7F) << 8) | apdu[3], size, n;
		unsigned char *ef;
		if (len != 5) {
			answer(idx, NULL, 0, 0x6700);
			return 1;
		}
		card_path(idx, selected[idx], path, sizeof path);
		if (strcmp(selected[idx], "3F00") == 0 || (ef = read_file(path, &size)) == NULL) {
			answer(idx, NULL, 0, 0x6986);
			return 1;
		}
		if (le == 0)
			le = 256;
		n = off > size ? -1 : size - off < le ? size - off : le;
		if (n >= 0)
			answer(idx, ef + off, n, n < le ? 0x6282 : 0x9000);
		else
			answer(idx, NULL, 0, 0x6B00);
		free(ef);
	} else {
		answer(idx, NULL, 0, 0x6D00);
	}
	return 1;
}

int sccrecvrespon(unsigned idx, unsigned char *buf, int *count)
{
	char path[600];

	if (!card_path(idx, "", path, sizeof path))
		return -1;
	if (resplen[idx] <= 0)
		return -2;
	memcpy(buf, resp[idx], resplen[idx]);
	*count = resplen[idx];
	resplen[idx] = 0;
	return *count;
}
