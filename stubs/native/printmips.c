/* Stand-in for printmips.dll, the terminal's card printer driver. PrintIDCard prints the picture
 * drawn on the given device context; here each request is recorded as one line
 * "x y width height" in $STANDIN_DIR/printer/jobs.txt (the picture itself is the one the
 * terminal saves beside it, \Flash Disk\打印件.jpg). */
#include "standin.h"

void PrintIDCard(void *prthdc, int picx, int picy, int picwidth, int picheight)
{
	record("printer/jobs.txt", 1, "%d %d %d %d", picx, picy, picwidth, picheight);
}
