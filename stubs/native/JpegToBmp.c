/* Stand-in for JpegToBmp.dll (CommonInterface's photo converter): JpegToBmp() converts
 * convin.jpg to convout.bmp in the folder CommonInterface uses, \Storage Card when it exists,
 * else \Flash Disk (here /Storage Card or /Flash Disk). Returns 0 on success. */
#include <unistd.h>
#include "imgio.h"

int JpegToBmp(void)
{
	const char *dir = access("/Storage Card/", F_OK) == 0 ? "/Storage Card" : "/Flash Disk";
	char in[256], out[256];
	snprintf(in, sizeof in, "%s/convin.jpg", dir);
	snprintf(out, sizeof out, "%s/convout.bmp", dir);
	return jpeg_file_to_bmp(in, out) ? 0 : -1;
}
