/* Stand-in for the Windows DLL kernel32.dll on Linux: the console functions that
 * 003_SteelEngineCore's Logger calls in its console mode. A process here already writes to the
 * terminal it was started from, so there is no console to make or drop; the functions only
 * keep whether one is attached and answer as Windows does when they succeed.
 * Built by gcc into libkernel32.so, the name Mono loads for "kernel32" (see Native.targets). */

static int attached = 0;

/* BOOL AllocConsole(void): fails (0) if the process already has a console. */
int AllocConsole(void)
{
    if (attached)
        return 0;
    attached = 1;
    return 1;
}

/* BOOL AttachConsole(DWORD dwProcessId): fails (0) if the process already has a console. */
int AttachConsole(int processId)
{
    (void)processId;
    if (attached)
        return 0;
    attached = 1;
    return 1;
}

/* BOOL FreeConsole(void): detaches from the console. */
int FreeConsole(void)
{
    attached = 0;
    return 1;
}
