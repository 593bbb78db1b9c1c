/* Stand-in for the Windows DLL user32.dll on Linux: the two window functions that
 * 003_SteelEngineCore's Logger calls to find the process owning the foreground window. There is
 * no window here; the foreground "window" is taken to belong to the calling process.
 * Built by gcc into libuser32.so, the name Mono loads for "user32" (see Native.targets). */

#include <unistd.h>

/* HWND GetForegroundWindow(void): a handle that is not null. */
void *GetForegroundWindow(void)
{
    return (void *)1;
}

/* DWORD GetWindowThreadProcessId(HWND hWnd, LPDWORD lpdwProcessId): the owner is this process,
 * whose id doubles as the thread id. */
unsigned int GetWindowThreadProcessId(void *window, int *processId)
{
    (void)window;
    if (processId)
        *processId = (int)getpid();
    return (unsigned int)getpid();
}
