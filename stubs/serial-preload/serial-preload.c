/* Stand-in for the USB-serial adapter under a pseudo-terminal: a pty has no DTR/RTS and refuses
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC, so Mono's SerialPort.Open fails with "Inappropriate ioctl
 * for device". Loaded with LD_PRELOAD, this answers those four on a tty as a real adapter would,
 * keeping the line bits. A pty also drops PARENB (PARODD stays), and glibc's tcsetattr then
 * reports EINVAL although the settings were applied; an adapter keeps parity, so that call
 * succeeds. Every other call goes to libc unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list list;
    va_start(list, request);
    void *arg = va_arg(list, void *);
    va_end(list);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, arg), error = errno;
    if (result == -1 && (error == ENOTTY || error == EINVAL) && isatty(fd))
    {
        if (request == TIOCMGET) { *(int *)arg = lines; return 0; }
        if (request == TIOCMSET) { lines = *(int *)arg; return 0; }
        if (request == TIOCMBIS) { lines |= *(int *)arg; return 0; }
        if (request == TIOCMBIC) { lines &= ~*(int *)arg; return 0; }
    }
    errno = error;
    return result;
}

int tcsetattr(int fd, int action, const struct termios *settings)
{
    static int (*real)(int, int, const struct termios *);
    if (!real)
        real = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    int result = real(fd, action, settings), error = errno;
    if (result == -1 && error == EINVAL && (settings->c_cflag & PARENB) && isatty(fd))
        return 0;
    errno = error;
    return result;
}
