/* Stand-in for Iphlpapi.dll (Windows IP helper): SendARP, called by the web service's ServiceBase. Answers
 * from this machine's ARP table (/proc/net/arp): 0 and the 6-byte MAC for a complete entry,
 * ERROR_BAD_NET_NAME (67) for an address with no entry. */
#include <stdio.h>
#include <string.h>
#include <stdint.h>
#include <arpa/inet.h>

int32_t SendARP(int32_t dest, int32_t src, uint32_t *mac, uint32_t *len)
{
	char line[256], ip[64], hw[64];
	unsigned type, flags, b[6];
	struct in_addr a;
	int found = 0;
	FILE *f = fopen("/proc/net/arp", "r");
	if (!f) return 67;
	a.s_addr = (uint32_t)dest;
	while (!found && fgets(line, sizeof line, f))
		if (sscanf(line, "%63s %x %x %63s", ip, &type, &flags, hw) == 4 && strcmp(ip, inet_ntoa(a)) == 0
			&& (flags & 2) && sscanf(hw, "%x:%x:%x:%x:%x:%x", &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) == 6
			&& *len >= 6) {
			unsigned char *m = (unsigned char *)mac;
			for (int i = 0; i < 6; i++) m[i] = b[i];
			*len = 6;
			found = 1;
		}
	fclose(f);
	return found ? 0 : 67;
}
