/*
 * Not a DLL stand-in: preloaded into mono (LD_PRELOAD=out/libptyserial.so, as tests/run.sh does)
 * so that System.IO.Ports.SerialPort opens the pseudo-terminals (socat) that stand in for the
 * serial ports. Mono sets DTR and RTS on open with TIOCMGET/TIOCMSET; a pseudo-terminal has no
 * modem lines and refuses them (ENOTTY), so the open fails. Here those requests on a terminal
 * that refuses them succeed, as on a port whose modem lines are all off.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int r;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (real_ioctl == NULL)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	r = real_ioctl(fd, request, arg);
	if (r == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		r = 0;
	}
	return r;
}
