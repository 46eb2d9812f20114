/* Stand-in support for a serial cable: a pseudo-terminal has no modem-control lines, so the
 * ioctls that Mono's SerialPort uses to set and read RTS/DTR fail on it and Open throws.
 * Preloaded with LD_PRELOAD, this lets those four ioctls succeed when the real call fails. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	void *argument;
	int result;

	va_start(args, request);
	argument = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	result = real_ioctl(fd, request, argument);
	if (result < 0 && (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET)) {
		if (request == TIOCMGET && argument)
			*(int *)argument = 0;
		return 0;
	}
	return result;
}
