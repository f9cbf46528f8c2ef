/* Stand-in for Ole32.dll: CoCreateGuid (IxteLix.Ports.Net.RASManager), a random (version 4) GUID
 * from the system's random source. Returns S_OK (0). */
#include <stdint.h>
#include <sys/random.h>

int CoCreateGuid(unsigned char *guid)
{
	if (getrandom(guid, 16, 0) != 16) return 0x80004005;
	guid[7] = (guid[7] & 0x0F) | 0x40;	/* Data3's high nibble, little-endian */
	guid[8] = (guid[8] & 0x3F) | 0x80;
	return 0;
}
