/*
 * Stand-in for the parts of the Windows API (user32, and kernel32's named mutexes) that the
 * client's programs call, for running them under Mono on Linux, where Windows has no API.
 * It is the OS's side only: the programs' own checks stay as they are.
 *
 * - Registered window messages: the same name gives the same number in every process.
 * - Window records: a window that a program subclasses or gives an owner (SetWindowLong) is
 *   recorded with its process in a shared folder, so that other processes can find it
 *   (EnumWindows, GetWindowThreadProcessId, GetWindowLong).
 * - Messages between processes: SendMessage and PostMessage to a window of another process go over
 *   a Unix socket to that process, whose receiving thread calls the window procedure set with
 *   SetWindowLong(GWL_WNDPROC); WM_COPYDATA's data is copied across, as Windows does. A process may
 *   register a dispatcher (quarevia_win32_set_dispatcher) that runs the call on the window's own
 *   thread, as Windows does for sent messages.
 * - Named mutexes: CreateMutexW records the name in the shared folder for as long as the process
 *   keeps it (a shared lock on a file, given up by CloseHandle or the end of the process);
 *   quarevia_win32_existing_mutexes lists the names that some live process holds, so that a
 *   process can see another's named mutex, as on Windows.
 * - Named events: a manual-reset event that a process shares (quarevia_win32_event_open) is a file
 *   in the shared folder holding its state ('0' or '1'), kept by a shared lock for as long as some
 *   process shares it; quarevia_win32_existing_events lists them. The managed side (Win32Start's
 *   NamedEvents) keeps each process's own event of that name in step with the file.
 *
 * The shared folder is $QUAREVIA_WIN32_DIR, or /tmp/quarevia-win32-<uid>.
 * Build: gcc -shared -fPIC -O2 -o libquarevia_win32.so win32.c -lpthread
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/un.h>
#include <unistd.h>

#define WM_COPYDATA 0x004A
#define GWL_WNDPROC (-4)
#define GWL_HWNDPARENT (-8)
#define MAX_WINDOWS 64
#define FLAG_POST 1

typedef intptr_t (*wndproc_t)(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam);
typedef int (*enumproc_t)(intptr_t hwnd, intptr_t lparam);
typedef void (*deliver_t)(void *context);
typedef void (*dispatcher_t)(intptr_t hwnd, deliver_t deliver, void *context);

typedef struct {
    intptr_t dwData;
    int32_t cbData;
    void *lpData;
} COPYDATASTRUCT;

/* What travels over the socket, followed by cbData bytes of WM_COPYDATA's data. */
typedef struct {
    int64_t hwnd;
    uint32_t msg;
    uint32_t flags;
    int64_t wparam;
    int64_t lparam;
    int64_t dwData;
    int32_t cbData;
    int32_t reserved;
} frame_t;

typedef struct {
    frame_t frame;
    void *data;
    intptr_t result;
} delivery_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct { intptr_t hwnd; wndproc_t proc; } windows[MAX_WINDOWS];
static int listening;
static dispatcher_t dispatcher;

intptr_t DefWindowProc(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    return 0;
}

static const char *shared_dir(void)
{
    static char dir[80];
    if (!dir[0]) {
        const char *env = getenv("QUAREVIA_WIN32_DIR");
        if (env && *env)
            snprintf(dir, sizeof dir, "%s", env);
        else
            snprintf(dir, sizeof dir, "/tmp/quarevia-win32-%u", (unsigned)getuid());
        mkdir(dir, 0700);
    }
    return dir;
}

/* The shared folder, for the other files of the stand-in. */
const char *quarevia_win32_shared_dir(void)
{
    return shared_dir();
}

static void socket_path(pid_t pid, struct sockaddr_un *addr)
{
    memset(addr, 0, sizeof *addr);
    addr->sun_family = AF_UNIX;
    snprintf(addr->sun_path, sizeof addr->sun_path, "%s/pid-%d.sock", shared_dir(), (int)pid);
}

static int read_full(int fd, void *buffer, size_t size)
{
    char *p = buffer;
    while (size > 0) {
        ssize_t n = read(fd, p, size);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0)
            return -1;
        p += n;
        size -= (size_t)n;
    }
    return 0;
}

static int write_full(int fd, const void *buffer, size_t size)
{
    const char *p = buffer;
    while (size > 0) {
        ssize_t n = write(fd, p, size);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0)
            return -1;
        p += n;
        size -= (size_t)n;
    }
    return 0;
}

/* Window record: "<pid> <owner>". Returns 0 when the window is recorded by a live process. */
static int read_record(intptr_t hwnd, pid_t *pid, intptr_t *owner)
{
    char path[512], text[64];
    long long p = 0, o = 0;
    snprintf(path, sizeof path, "%s/window-%llx", shared_dir(), (long long)hwnd);
    FILE *f = fopen(path, "r");
    if (!f)
        return -1;
    int fields = fgets(text, sizeof text, f) ? sscanf(text, "%lld %lld", &p, &o) : 0;
    fclose(f);
    if (fields != 2)
        return -1;
    if (kill((pid_t)p, 0) != 0 && errno == ESRCH) {
        unlink(path);
        return -1;
    }
    *pid = (pid_t)p;
    *owner = (intptr_t)o;
    return 0;
}

static void write_record(intptr_t hwnd, intptr_t owner)
{
    char path[512], temp[560];
    snprintf(path, sizeof path, "%s/window-%llx", shared_dir(), (long long)hwnd);
    snprintf(temp, sizeof temp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(temp, "w");
    if (!f)
        return;
    fprintf(f, "%d %lld\n", (int)getpid(), (long long)owner);
    fclose(f);
    rename(temp, path);
}

static wndproc_t find_proc(intptr_t hwnd)
{
    wndproc_t proc = NULL;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_WINDOWS; i++)
        if (windows[i].hwnd == hwnd)
            proc = windows[i].proc;
    pthread_mutex_unlock(&lock);
    return proc;
}

/* Calls the window procedure; runs on the thread the dispatcher chose. */
static void deliver(void *context)
{
    delivery_t *d = context;
    wndproc_t proc = find_proc((intptr_t)d->frame.hwnd);
    if (!proc) {
        d->result = 0;
        return;
    }
    if (d->frame.msg == WM_COPYDATA) {
        COPYDATASTRUCT cds = { (intptr_t)d->frame.dwData, d->frame.cbData, d->data };
        d->result = proc((intptr_t)d->frame.hwnd, d->frame.msg, (intptr_t)d->frame.wparam, (intptr_t)&cds);
    } else {
        d->result = proc((intptr_t)d->frame.hwnd, d->frame.msg, (intptr_t)d->frame.wparam, (intptr_t)d->frame.lparam);
    }
}

static void *run_delivery(void *context)
{
    dispatcher_t dispatch = dispatcher;
    if (dispatch)
        dispatch((intptr_t)((delivery_t *)context)->frame.hwnd, deliver, context);
    else
        deliver(context);
    return NULL;
}

/* Receiving thread: one message per connection, in the order they come. */
static void *receive_messages(void *arg)
{
    int server = (int)(intptr_t)arg;
    for (;;) {
        int client = accept(server, NULL, NULL);
        if (client < 0) {
            if (errno == EINTR)
                continue;
            return NULL;
        }
        delivery_t d;
        memset(&d, 0, sizeof d);
        if (read_full(client, &d.frame, sizeof d.frame) == 0 && d.frame.cbData >= 0) {
            d.data = malloc(d.frame.cbData > 0 ? (size_t)d.frame.cbData : 1);
            if (d.frame.cbData == 0 || read_full(client, d.data, (size_t)d.frame.cbData) == 0) {
                /* The call into the program runs on a thread of its own that ends with it, so
                   that no thread the runtime has adopted waits here when the program ends. */
                pthread_t thread;
                if (pthread_create(&thread, NULL, run_delivery, &d) == 0)
                    pthread_join(thread, NULL);
                if (!(d.frame.flags & FLAG_POST)) {
                    int64_t result = d.result;
                    write_full(client, &result, sizeof result);
                }
            }
            free(d.data);
        }
        close(client);
    }
}

static void start_listening(void)
{
    pthread_mutex_lock(&lock);
    if (!listening) {
        struct sockaddr_un addr;
        socket_path(getpid(), &addr);
        unlink(addr.sun_path);
        int server = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
        if (server >= 0 && bind(server, (struct sockaddr *)&addr, sizeof addr) == 0 && listen(server, 16) == 0) {
            pthread_t thread;
            pthread_attr_t attr;
            pthread_attr_init(&attr);
            pthread_attr_setdetachstate(&attr, PTHREAD_CREATE_DETACHED);
            if (pthread_create(&thread, &attr, receive_messages, (void *)(intptr_t)server) == 0)
                listening = 1;
            pthread_attr_destroy(&attr);
        }
    }
    pthread_mutex_unlock(&lock);
}

/* Sends a message to the process that recorded the window; returns -1 when it can't be reached. */
static int transmit(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam, int post, intptr_t *result)
{
    pid_t pid;
    intptr_t owner;
    if (read_record(hwnd, &pid, &owner) != 0)
        return -1;

    frame_t frame;
    memset(&frame, 0, sizeof frame);
    frame.hwnd = hwnd;
    frame.msg = msg;
    frame.flags = post ? FLAG_POST : 0;
    frame.wparam = wparam;
    frame.lparam = lparam;
    const void *data = NULL;
    if (msg == WM_COPYDATA && lparam) {
        const COPYDATASTRUCT *cds = (const COPYDATASTRUCT *)lparam;
        frame.dwData = cds->dwData;
        frame.cbData = cds->lpData ? cds->cbData : 0;
        data = cds->lpData;
        frame.lparam = 0;
    }

    struct sockaddr_un addr;
    socket_path(pid, &addr);
    int fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
    if (fd < 0)
        return -1;
    int rc = -1;
    int64_t answer = 0;
    if (connect(fd, (struct sockaddr *)&addr, sizeof addr) == 0
        && write_full(fd, &frame, sizeof frame) == 0
        && (frame.cbData == 0 || write_full(fd, data, (size_t)frame.cbData) == 0)
        && (post || read_full(fd, &answer, sizeof answer) == 0)) {
        rc = 0;
        *result = (intptr_t)answer;
    }
    close(fd);
    return rc;
}

int RegisterWindowMessage(const char *name)
{
    /* Registered messages are numbered 0xC000..0xFFFF; FNV-1a of the name picks the number. */
    uint32_t hash = 2166136261u;
    if (!name || !*name)
        return 0;
    for (const unsigned char *p = (const unsigned char *)name; *p; p++)
        hash = (hash ^ *p) * 16777619u;
    return 0xC000 + (int)(hash % 0x4000);
}

intptr_t SetWindowLong(intptr_t hwnd, int index, intptr_t value)
{
    pid_t pid;
    intptr_t owner = 0;
    if (read_record(hwnd, &pid, &owner) != 0 || pid != getpid())
        owner = 0;

    if (index == GWL_HWNDPARENT) {
        write_record(hwnd, value);
        return owner;
    }
    if (index != GWL_WNDPROC)
        return 0;

    intptr_t previous = (intptr_t)DefWindowProc;
    int slot = -1;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_WINDOWS; i++) {
        if (windows[i].hwnd == hwnd) {
            previous = (intptr_t)windows[i].proc;
            slot = i;
        } else if (slot < 0 && windows[i].hwnd == 0) {
            slot = i;
        }
    }
    if (slot >= 0) {
        /* Restoring the default procedure ends the subclassing. */
        windows[slot].hwnd = value == (intptr_t)DefWindowProc ? 0 : hwnd;
        windows[slot].proc = value == (intptr_t)DefWindowProc ? NULL : (wndproc_t)value;
    }
    pthread_mutex_unlock(&lock);
    if (slot < 0)
        return 0;

    write_record(hwnd, owner);
    start_listening();
    return previous;
}

intptr_t GetWindowLong(intptr_t hwnd, int index)
{
    pid_t pid;
    intptr_t owner;
    if (index == GWL_HWNDPARENT)
        return read_record(hwnd, &pid, &owner) == 0 ? owner : 0;
    if (index == GWL_WNDPROC) {
        wndproc_t proc = find_proc(hwnd);
        return proc ? (intptr_t)proc : 0;
    }
    return 0;
}

intptr_t CallWindowProc(intptr_t previous, intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    if (!previous)
        return 0;
    return ((wndproc_t)previous)(hwnd, msg, wparam, lparam);
}

intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    pid_t pid;
    intptr_t owner, result = 0;
    if (read_record(hwnd, &pid, &owner) == 0 && pid == getpid()) {
        /* A window of this process: its procedure is called on the sending thread. */
        wndproc_t proc = find_proc(hwnd);
        return proc ? proc(hwnd, (uint32_t)msg, wparam, lparam) : 0;
    }
    return transmit(hwnd, (uint32_t)msg, wparam, lparam, 0, &result) == 0 ? result : 0;
}

int EnumWindows(enumproc_t callback, intptr_t lparam);

/* HWND_BROADCAST: posted to every recorded window. */
static int post_to_window(intptr_t hwnd, intptr_t message)
{
    intptr_t result, *m = (intptr_t *)message;
    transmit(hwnd, (uint32_t)m[0], m[1], m[2], 1, &result);
    return 1;
}

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    intptr_t result;
    /* WM_COPYDATA can't be posted (its data would be gone by the time it arrives). */
    if (msg == WM_COPYDATA)
        return 0;
    if (hwnd == 0xFFFF) {
        intptr_t message[3] = { msg, wparam, lparam };
        return EnumWindows(post_to_window, (intptr_t)message);
    }
    return transmit(hwnd, (uint32_t)msg, wparam, lparam, 1, &result) == 0;
}

int EnumWindows(enumproc_t callback, intptr_t lparam)
{
    DIR *dir = opendir(shared_dir());
    if (!dir)
        return 0;
    struct dirent *entry;
    int go_on = 1;
    while (go_on && (entry = readdir(dir)) != NULL) {
        unsigned long long hwnd;
        pid_t pid;
        intptr_t owner;
        char rest;
        if (sscanf(entry->d_name, "window-%llx%c", &hwnd, &rest) == 1
            && read_record((intptr_t)hwnd, &pid, &owner) == 0)
            go_on = callback((intptr_t)hwnd, lparam);
    }
    closedir(dir);
    return 1;
}

uint32_t GetWindowThreadProcessId(intptr_t hwnd, uint32_t *process_id)
{
    pid_t pid;
    intptr_t owner;
    if (read_record(hwnd, &pid, &owner) != 0)
        return 0;
    if (process_id)
        *process_id = (uint32_t)pid;
    return (uint32_t)pid;
}

static void mutex_path(const char *name, char *path, size_t size)
{
    /* The name is hex-encoded, so that any name makes a valid file name. */
    int n = snprintf(path, size, "%s/mutex-", shared_dir());
    for (const unsigned char *p = (const unsigned char *)name; *p && (size_t)n + 3 < size; p++)
        n += snprintf(path + n, size - (size_t)n, "%02x", *p);
}

void *CreateMutexW(void *attributes, int initial_owner, const uint16_t *name)
{
    char utf8[256], path[1024];
    size_t n = 0;
    if (!name)
        return (void *)(intptr_t)-1;
    for (const uint16_t *p = name; *p && n + 4 < sizeof utf8; p++) {
        uint16_t c = *p;
        if (c < 0x80) {
            utf8[n++] = (char)c;
        } else if (c < 0x800) {
            utf8[n++] = (char)(0xC0 | (c >> 6));
            utf8[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            utf8[n++] = (char)(0xE0 | (c >> 12));
            utf8[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            utf8[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    utf8[n] = 0;
    mutex_path(utf8, path, sizeof path);
    /* The descriptor is the handle; the shared lock on it lasts until the process ends. */
    int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0600);
    if (fd < 0 || flock(fd, LOCK_SH) != 0)
        return NULL;
    return (void *)(intptr_t)(fd + 1);
}

int CloseHandle(void *handle)
{
    /* The only handles handed out are those of CreateMutexW; closing one gives up the name. */
    intptr_t fd = (intptr_t)handle - 1;
    return fd >= 0 && close((int)fd) == 0;
}

/* Names of the shared objects of one kind ("mutex-", "event-") that some live process holds,
   each ended by '\n'; returns the length. */
static int existing_names(const char *prefix, char *buffer, int size)
{
    DIR *dir = opendir(shared_dir());
    int length = 0;
    size_t prefix_length = strlen(prefix);
    if (!dir || size <= 0)
        return 0;
    buffer[0] = 0;
    struct dirent *entry;
    while ((entry = readdir(dir)) != NULL) {
        if (strncmp(entry->d_name, prefix, prefix_length) != 0)
            continue;
        char path[1024], name[256];
        snprintf(path, sizeof path, "%s/%s", shared_dir(), entry->d_name);
        int fd = open(path, O_RDONLY | O_CLOEXEC);
        if (fd < 0)
            continue;
        int held = flock(fd, LOCK_EX | LOCK_NB) != 0 && errno == EWOULDBLOCK;
        close(fd);
        const char *hex = entry->d_name + prefix_length;
        size_t n = 0;
        unsigned int byte;
        while (held && n + 1 < sizeof name && sscanf(hex, "%2x", &byte) == 1) {
            name[n++] = (char)byte;
            hex += 2;
        }
        name[n] = 0;
        if (held && n > 0 && length + (int)n + 2 <= size) {
            memcpy(buffer + length, name, n);
            length += (int)n;
            buffer[length++] = '\n';
            buffer[length] = 0;
        }
    }
    closedir(dir);
    return length;
}

int quarevia_win32_existing_mutexes(char *buffer, int size)
{
    return existing_names("mutex-", buffer, size);
}

int quarevia_win32_existing_events(char *buffer, int size)
{
    return existing_names("event-", buffer, size);
}

/* Shares the named event (UTF-8 name): returns the descriptor of its state file, held by a shared
   lock until the process ends, or -1. A new event starts reset. */
int quarevia_win32_event_open(const char *name)
{
    char path[1024];
    int n = snprintf(path, sizeof path, "%s/event-", shared_dir());
    for (const unsigned char *p = (const unsigned char *)name; *p && (size_t)n + 3 < sizeof path; p++)
        n += snprintf(path + n, sizeof path - (size_t)n, "%02x", *p);
    int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0600);
    if (fd < 0 || flock(fd, LOCK_SH) != 0)
        return -1;
    char state;
    if (pread(fd, &state, 1, 0) != 1 && pwrite(fd, "0", 1, 0) != 1)
        return -1;
    return fd;
}

/* The shared state of an event: 1 set, 0 reset. */
int quarevia_win32_event_get(int fd)
{
    char state = '0';
    return pread(fd, &state, 1, 0) == 1 && state == '1';
}

void quarevia_win32_event_put(int fd, int set)
{
    if (pwrite(fd, set ? "1" : "0", 1, 0) != 1)
        perror("quarevia_win32_event_put");
}

void quarevia_win32_set_dispatcher(dispatcher_t value)
{
    dispatcher = value;
}
