/* Stand-in for a serial line's modem control lines, for a socat pty pair: Mono's SerialPort.Open
 * sets DTR and RTS with ioctl, and a pty refuses those requests with ENOTTY. Preloaded into mono
 * (LD_PRELOAD), this keeps the line bits in memory where the real call fails so, and passes every
 * other call on unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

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
  if (result != -1 || errno != ENOTTY)
    return result;
  switch (request)
  {
    case TIOCMGET: *(int *)arg = lines; return 0;
    case TIOCMSET: lines = *(int *)arg; return 0;
    case TIOCMBIS: lines |= *(int *)arg; return 0;
    case TIOCMBIC: lines &= ~*(int *)arg; return 0;
  }
  return result;
}
