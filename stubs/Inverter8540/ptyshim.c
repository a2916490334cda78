/*
 * Part of the 8540 inverter stand-in: an LD_PRELOAD shim that lets Mono's SerialPort open the simulated inverter's
 * pseudo-terminal. On open Mono sets the DTR and RTS lines through ioctl TIOCMGET and TIOCMSET, which a
 * pseudo-terminal refuses as "inappropriate ioctl"; for those two requests such a refusal becomes success, with no
 * line set. Every other call goes to the C library unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int ret;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (real == NULL)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real(fd, request, arg);
    if (ret == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return ret;
}
