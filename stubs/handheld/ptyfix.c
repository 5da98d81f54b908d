/* 替身的一部分：LD_PRELOAD 库。伪终端没有调制解调器控制线，Mono 的 SerialPort.Open 询问 TIOCMGET 时会失败，
   此库在伪终端上对 TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC 回答“没有控制线”，其余 ioctl 原样转给 libc。 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int is_pty(int fd)
{
    char link[64], target[64];
    ssize_t n;
    snprintf(link, sizeof(link), "/proc/self/fd/%d", fd);
    n = readlink(link, target, sizeof(target) - 1);
    if (n <= 0)
    {
        return 0;
    }
    target[n] = '\0';
    return strncmp(target, "/dev/pts/", 9) == 0 || strcmp(target, "/dev/ptmx") == 0;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
    {
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    result = real_ioctl(fd, request, arg);
    if (result < 0 && errno == ENOTTY && is_pty(fd)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
        }
        return 0;
    }
    return result;
}
