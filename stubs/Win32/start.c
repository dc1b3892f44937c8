/*
 * Stand-in for what Windows gives every process it starts and Mono does not: the named mutexes and
 * events of the other processes (see Win32Start). A program that a .NET program starts with
 * Process.Start runs as "mono <program>.exe"; when libquarevia_win32.so is preloaded into it
 * (LD_PRELOAD, set by the host stand-in for the programs it starts), this runs it as
 * "mono Win32Start.exe <program>.exe" instead, with Win32Start.exe from the library's folder.
 * Nothing changes for a program that Win32Start already runs, for a process that is not Mono,
 * or once the runtime has started (the library loaded for a call, not preloaded).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define MAX_ARGS 256
#define STARTER "Win32Start.exe"

static int ends_with(const char *text, const char *end)
{
    size_t n = strlen(text), m = strlen(end);
    return n >= m && strcasecmp(text + n - m, end) == 0;
}

__attribute__((constructor)) static void run_through_win32start(void)
{
    static char exe[4096], command_line[65536], starter[4096];
    ssize_t n = readlink("/proc/self/exe", exe, sizeof exe - 1);
    if (n <= 0)
        return;
    exe[n] = 0;
    const char *base = strrchr(exe, '/');
    if (strncmp(base ? base + 1 : exe, "mono", 4) != 0)
        return;
    void *(*root_domain)(void) = (void *(*)(void))dlsym(RTLD_DEFAULT, "mono_get_root_domain");
    if (!root_domain || root_domain())
        return;

    int fd = open("/proc/self/cmdline", O_RDONLY | O_CLOEXEC);
    if (fd < 0)
        return;
    ssize_t length = read(fd, command_line, sizeof command_line - 1);
    close(fd);
    if (length <= 0)
        return;
    command_line[length] = 0;

    /* argv: the runtime, its options, the program, the program's arguments. */
    char *args[MAX_ARGS + 2];
    int count = 0, program = -1;
    for (char *p = command_line; p < command_line + length && count < MAX_ARGS; p += strlen(p) + 1) {
        if (program < 0 && count > 0 && p[0] != '-')
            program = count;
        args[count++] = p;
    }
    if (program < 0 || !ends_with(args[program], ".exe") || ends_with(args[program], "/" STARTER)
        || strcasecmp(args[program], STARTER) == 0)
        return;

    Dl_info info;
    if (!dladdr((void *)run_through_win32start, &info) || !info.dli_fname)
        return;
    snprintf(starter, sizeof starter, "%s", info.dli_fname);
    char *slash = strrchr(starter, '/');
    if (!slash)
        return;
    snprintf(slash + 1, sizeof starter - (size_t)(slash + 1 - starter), "%s", STARTER);
    if (access(starter, R_OK) != 0)
        return;

    memmove(args + program + 1, args + program, (size_t)(count - program) * sizeof args[0]);
    args[program] = starter;
    args[count + 1] = NULL;
    execv(exe, args);
}
