/*
 * STAND-IN for the Windows API functions the programs P/Invoke (Kernel32 performance counter,
 * user32 window calls), built as libwin32.so and mapped by dllmap in the program's .exe.config.
 * The counter is the monotonic clock in nanoseconds. There are no Windows windows here: the
 * window calls leave the window as it is and report success; IsIconic reports "not minimized".
 */
#include <stdint.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *count = (int64_t)t.tv_sec * 1000000000 + t.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

int SetForegroundWindow(void *window) { (void)window; return 1; }
int ShowWindowAsync(void *window, int show) { (void)window; (void)show; return 1; }
int IsIconic(void *window) { (void)window; return 0; }
