/* Stand-in for Ws2_32.dll (Windows sockets): inet_addr, called by the web service's ServiceBase. Returns the
 * dotted IPv4 address in network byte order, or INADDR_NONE (-1) for text that is not one. */
#include <stdio.h>
#include <stdint.h>

int32_t inet_addr(const char *cp)
{
	unsigned b[4];
	char end;
	if (!cp || sscanf(cp, "%u.%u.%u.%u%c", &b[0], &b[1], &b[2], &b[3], &end) != 4
		|| b[0] > 255 || b[1] > 255 || b[2] > 255 || b[3] > 255)
		return -1;
	return (int32_t)(b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24);
}
