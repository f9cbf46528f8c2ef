/* Stand-in for wininet.dll: InternetGetConnectedState (IxteLix.Interopt.Wininet.IsConnected),
 * from this machine's network state: connected (INTERNET_CONNECTION_LAN) when an interface other
 * than loopback is up and running with an IPv4 address, else FALSE with no flags. */
#include <ifaddrs.h>
#include <net/if.h>
#include <sys/socket.h>

int InternetGetConnectedState(int *lpdwFlags, int dwReserved)
{
	struct ifaddrs *ifs, *i;
	int up = 0;
	if (getifaddrs(&ifs) == 0) {
		for (i = ifs; i; i = i->ifa_next)
			if (i->ifa_addr && i->ifa_addr->sa_family == AF_INET && !(i->ifa_flags & IFF_LOOPBACK)
				&& (i->ifa_flags & IFF_UP) && (i->ifa_flags & IFF_RUNNING))
				up = 1;
		freeifaddrs(ifs);
	}
	*lpdwFlags = up ? 2 : 0;
	return up;
}
