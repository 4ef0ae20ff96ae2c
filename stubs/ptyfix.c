/*
 * Stand-in helper for the device emulator (device_emulator.py), loaded with LD_PRELOAD.
 * Mono's SerialPort sets the modem lines when it opens a port; on the emulator's
 * pseudo-terminal those ioctl calls fail with ENOTTY and the port never opens. This lets
 * TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed when they fail that way (TIOCMGET
 * reports no lines set); every other call goes to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o ptyfix.so ptyfix.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	void *arg;
	int ret;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);

	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

	ret = real_ioctl(fd, request, arg);
	if (ret == -1 && errno == ENOTTY &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return ret;
}
