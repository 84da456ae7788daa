/* Stands in for: the modem lines of a real serial port. A pty has none, so Mono's SerialPort.Open
 * fails there with "Inappropriate ioctl for device". Loaded with LD_PRELOAD, this answers success
 * for the modem-line ioctls (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) when the real call fails with
 * ENOTTY; every other call is passed on untouched. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
