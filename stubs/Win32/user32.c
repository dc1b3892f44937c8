/*
 * Stand-in for the user32 window calls of the toasts (001) and the message center (043), for
 * running them under Mono on Linux, where Windows has no API:
 * - Window properties (SetProp, GetProp, RemoveProp): kept in the shared folder of win32.c, one file
 *   per window and name holding the owner process and the value, so that other processes read them;
 *   a window handle is an X window of one display (on Windows, of one desktop), so each display
 *   has its own folder there.
 * - FindWindowEx(NULL, after, NULL, NULL): the top-level windows that carry properties, in the order
 *   of their handles.
 * - GetWindowInfo: the window's rectangle on the screen, from the X server (a window handle of
 *   Mono's Windows Forms is its X window); libX11 is loaded when first needed.
 * - ShowWindow, ShowWindowAsync, AnimateWindow, IsIconic: run by the window's own process through
 *   the handler that Win32Start registers (quarevia_win32_set_window_handler), which shows, hides,
 *   restores or minimizes the form as Windows Forms does. In a program not started through
 *   Win32Start (a test runner), the first such call loads Win32Start.exe from the library's folder
 *   into the caller's domain and registers its handler there; without one they do nothing. A shown
 *   top-level window with the child style (a toast) is on the desktop, as on Windows: Mono keeps such
 *   a window under a hidden window of its own, so it is moved to the root window where it is.
 * - SetForegroundWindow raises the window on the X server and records it as the foreground window,
 *   which GetForegroundWindow returns while that window's process lives; FlashWindowEx tells whether
 *   the window is the foreground one (there is no task bar to flash); AttachThreadInput succeeds,
 *   as the X server has one input for all threads.
 */
#define _GNU_SOURCE
#include <X11/Xlib.h>
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define SW_HIDE 0
#define AW_HIDE 0x00010000
#define SW_SHOWNORMAL 1
#define WINDOW_SHOW 1
#define WINDOW_IS_ICONIC 2
#define MAX_FOUND 256

typedef int (*window_handler_t)(intptr_t hwnd, int what, int argument);

typedef struct { int32_t left, top, right, bottom; } rect_t;

typedef struct {
    uint32_t cbSize;
    rect_t rcWindow;
    rect_t rcClient;
    uint32_t dwStyle;
    uint32_t dwExStyle;
    uint32_t dwWindowStatus;
    uint32_t cxWindowBorders;
    uint32_t cyWindowBorders;
    uint16_t atomWindowType;
    uint16_t wCreatorVersion;
} windowinfo_t;

typedef struct {
    uint32_t cbSize;
    intptr_t hwnd;
    uint32_t dwFlags;
    uint32_t uCount;
    int32_t dwTimeout;
} flashwinfo_t;

const char *quarevia_win32_shared_dir(void);

static window_handler_t window_handler;
static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display;
static Display *(*x_open_display)(const char *);
static Status (*x_get_window_attributes)(Display *, Window, XWindowAttributes *);
static Bool (*x_translate_coordinates)(Display *, Window, Window, int, int, int *, int *, Window *);
static Status (*x_query_tree)(Display *, Window, Window *, Window *, Window **, unsigned int *);
static int (*x_raise_window)(Display *, Window);
static int (*x_reparent_window)(Display *, Window, Window, int, int);
static int (*x_free)(void *);
static int (*x_sync)(Display *, Bool);

/* Opens the X display once; returns 0 when there is none. Called with x_lock held. */
static int open_display(void)
{
    if (display)
        return 1;
    void *x11 = dlopen("libX11.so.6", RTLD_NOW | RTLD_GLOBAL);
    if (!x11)
        return 0;
    x_open_display = (Display *(*)(const char *))dlsym(x11, "XOpenDisplay");
    x_get_window_attributes = (Status (*)(Display *, Window, XWindowAttributes *))dlsym(x11, "XGetWindowAttributes");
    x_translate_coordinates = (Bool (*)(Display *, Window, Window, int, int, int *, int *, Window *))dlsym(x11, "XTranslateCoordinates");
    x_query_tree = (Status (*)(Display *, Window, Window *, Window *, Window **, unsigned int *))dlsym(x11, "XQueryTree");
    x_raise_window = (int (*)(Display *, Window))dlsym(x11, "XRaiseWindow");
    x_reparent_window = (int (*)(Display *, Window, Window, int, int))dlsym(x11, "XReparentWindow");
    x_free = (int (*)(void *))dlsym(x11, "XFree");
    x_sync = (int (*)(Display *, Bool))dlsym(x11, "XSync");
    if (!x_open_display || !x_get_window_attributes || !x_translate_coordinates || !x_query_tree
        || !x_raise_window || !x_reparent_window || !x_free || !x_sync)
        return 0;
    display = x_open_display(NULL);
    return display != NULL;
}

/* The window's ancestor just below the root (its frame), or the window itself. */
static Window top_level(Window window)
{
    Window root, parent, *children;
    unsigned int count;
    while (x_query_tree(display, window, &root, &parent, &children, &count)) {
        if (children)
            x_free(children);
        if (parent == root || parent == 0)
            break;
        window = parent;
    }
    return window;
}

/* The folder of the window files of this process's X display. */
static const char *display_dir(void)
{
    static char dir[256];
    if (!dir[0]) {
        const char *name = getenv("DISPLAY");
        int n = snprintf(dir, sizeof dir, "%s/display-", quarevia_win32_shared_dir());
        for (const char *p = name ? name : ""; *p && n + 1 < (int)sizeof dir; p++)
            dir[n++] = *p == '/' ? '_' : *p;
        dir[n] = 0;
        mkdir(dir, 0700);
    }
    return dir;
}

static void prop_path(intptr_t hwnd, const char *name, char *path, size_t size)
{
    int n = snprintf(path, size, "%s/prop-%llx-", display_dir(), (long long)hwnd);
    for (const unsigned char *p = (const unsigned char *)name; *p && (size_t)n + 3 < size; p++)
        n += snprintf(path + n, size - (size_t)n, "%02x", *p);
}

/* Reads a property file: returns 0 and the value when a live process set it. */
static int read_prop(const char *path, intptr_t *value)
{
    long long pid = 0, v = 0;
    FILE *f = fopen(path, "r");
    if (!f)
        return -1;
    int fields = fscanf(f, "%lld %lld", &pid, &v);
    fclose(f);
    if (fields != 2)
        return -1;
    if (kill((pid_t)pid, 0) != 0 && errno == ESRCH) {
        unlink(path);
        return -1;
    }
    *value = (intptr_t)v;
    return 0;
}

int SetProp(intptr_t hwnd, const char *name, intptr_t value)
{
    char path[1024], temp[1100];
    if (!hwnd || !name)
        return 0;
    prop_path(hwnd, name, path, sizeof path);
    snprintf(temp, sizeof temp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(temp, "w");
    if (!f)
        return 0;
    fprintf(f, "%d %lld\n", (int)getpid(), (long long)value);
    fclose(f);
    return rename(temp, path) == 0;
}

intptr_t GetProp(intptr_t hwnd, const char *name)
{
    char path[1024];
    intptr_t value = 0;
    if (!hwnd || !name)
        return 0;
    prop_path(hwnd, name, path, sizeof path);
    return read_prop(path, &value) == 0 ? value : 0;
}

intptr_t RemoveProp(intptr_t hwnd, const char *name)
{
    char path[1024];
    intptr_t value = 0;
    if (!hwnd || !name)
        return 0;
    prop_path(hwnd, name, path, sizeof path);
    if (read_prop(path, &value) != 0)
        return 0;
    unlink(path);
    return value;
}

intptr_t FindWindowEx(intptr_t parent, intptr_t after, const void *class_name, const void *title)
{
    /* Only the enumeration of all top-level windows is known: the windows with properties. */
    if (parent || class_name || title)
        return 0;
    DIR *dir = opendir(display_dir());
    if (!dir)
        return 0;
    unsigned long long next = 0;
    struct dirent *entry;
    while ((entry = readdir(dir)) != NULL) {
        unsigned long long hwnd;
        char path[1024];
        intptr_t value;
        if (sscanf(entry->d_name, "prop-%llx-", &hwnd) != 1 || hwnd <= (unsigned long long)after
            || (next && hwnd >= next))
            continue;
        snprintf(path, sizeof path, "%s/%s", display_dir(), entry->d_name);
        if (read_prop(path, &value) == 0)
            next = hwnd;
    }
    closedir(dir);
    return (intptr_t)next;
}

/* Reads a window's rectangle on the screen. Called with x_lock held and the display open. */
static int screen_rect(Window window, rect_t *rect, int *viewable)
{
    XWindowAttributes attributes;
    int x, y;
    Window child;
    if (!x_get_window_attributes(display, window, &attributes)
        || !x_translate_coordinates(display, window, attributes.root, 0, 0, &x, &y, &child))
        return 0;
    rect->left = x;
    rect->top = y;
    rect->right = x + attributes.width;
    rect->bottom = y + attributes.height;
    *viewable = attributes.map_state == IsViewable;
    return 1;
}

int GetWindowInfo(intptr_t hwnd, windowinfo_t *info)
{
    /* The window's rectangle is that of its frame (the window below the root), as on Windows. */
    int ok = 0, viewable;
    pthread_mutex_lock(&x_lock);
    if (info && open_display()) {
        memset(&info->rcWindow, 0, sizeof *info - sizeof info->cbSize);
        ok = screen_rect((Window)hwnd, &info->rcClient, &viewable)
            && screen_rect(top_level((Window)hwnd), &info->rcWindow, &viewable);
        info->dwStyle = viewable ? 0x10000000 /* WS_VISIBLE */ : 0;
    }
    pthread_mutex_unlock(&x_lock);
    return ok;
}

void quarevia_win32_set_window_handler(window_handler_t handler)
{
    window_handler = handler;
}

/* The window handler; when none is registered, registers that of Win32Start.exe (WindowCalls.Install)
   in the calling domain through Mono's embedding API, once. */
static window_handler_t handler(void)
{
    static int tried;
    Dl_info info;
    char path[4096];
    if (window_handler || tried++ || !dladdr((void *)handler, &info) || !info.dli_fname)
        return window_handler;
    void *(*domain_get)(void) = (void *(*)(void))dlsym(RTLD_DEFAULT, "mono_domain_get");
    void *(*assembly_open)(void *, const char *) = (void *(*)(void *, const char *))dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
    void *(*get_image)(void *) = (void *(*)(void *))dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
    void *(*class_from_name)(void *, const char *, const char *) = (void *(*)(void *, const char *, const char *))dlsym(RTLD_DEFAULT, "mono_class_from_name");
    void *(*method_from_name)(void *, const char *, int) = (void *(*)(void *, const char *, int))dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    void *(*runtime_invoke)(void *, void *, void **, void **) = (void *(*)(void *, void *, void **, void **))dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    snprintf(path, sizeof path, "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    if (!domain_get || !assembly_open || !get_image || !class_from_name || !method_from_name || !runtime_invoke || !slash)
        return NULL;
    snprintf(slash + 1, sizeof path - (size_t)(slash + 1 - path), "Win32Start.exe");
    void *assembly = access(path, R_OK) == 0 ? assembly_open(domain_get(), path) : NULL;
    void *klass = assembly ? class_from_name(get_image(assembly), "Win32Start", "WindowCalls") : NULL;
    void *install = klass ? method_from_name(klass, "Install", 0) : NULL;
    void *exception = NULL;
    if (install)
        runtime_invoke(install, NULL, NULL, &exception);
    return window_handler;
}

/* Moves a window that lies under a hidden (unmapped) window other than the root to the root
   window, at the same place on the screen. The handle is Mono's client window, whose parent (the
   form's whole window) may not be mapped yet when Mono has not flushed its requests: the search
   starts above it. */
static void put_on_desktop(Window window)
{
    pthread_mutex_lock(&x_lock);
    Window start = window;
    Window root, parent, *children;
    unsigned int count;
    XWindowAttributes attributes;
    while (open_display() && x_query_tree(display, window, &root, &parent, &children, &count)) {
        if (children)
            x_free(children);
        if (parent == root || parent == 0)
            break;
        if (window != start && x_get_window_attributes(display, parent, &attributes) && attributes.map_state == IsUnmapped) {
            int x, y;
            Window child;
            if (x_translate_coordinates(display, window, root, 0, 0, &x, &y, &child)
                && x_get_window_attributes(display, window, &attributes)) {
                x_reparent_window(display, window, root, x - attributes.border_width, y - attributes.border_width);
                x_sync(display, False);
            }
            break;
        }
        window = parent;
    }
    pthread_mutex_unlock(&x_lock);
}

int ShowWindow(intptr_t hwnd, int command)
{
    if (!handler())
        return 0;
    int was_visible = window_handler(hwnd, WINDOW_SHOW, command);
    if (command != SW_HIDE)
        put_on_desktop((Window)hwnd);
    return was_visible;
}

int ShowWindowAsync(intptr_t hwnd, int command)
{
    return ShowWindow(hwnd, command);
}

int AnimateWindow(intptr_t hwnd, int milliseconds, uint32_t flags)
{
    /* Shown or hidden at once: there is no animation. */
    return ShowWindow(hwnd, (flags & AW_HIDE) ? SW_HIDE : SW_SHOWNORMAL) >= 0;
}

int IsIconic(intptr_t hwnd)
{
    return handler() ? window_handler(hwnd, WINDOW_IS_ICONIC, 0) : 0;
}

static void foreground_path(char *path, size_t size)
{
    snprintf(path, size, "%s/foreground", display_dir());
}

int SetForegroundWindow(intptr_t hwnd)
{
    char path[1024], temp[1100];
    pthread_mutex_lock(&x_lock);
    if (open_display()) {
        x_raise_window(display, top_level((Window)hwnd));
        x_sync(display, False);
    }
    pthread_mutex_unlock(&x_lock);
    foreground_path(path, sizeof path);
    snprintf(temp, sizeof temp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(temp, "w");
    if (!f)
        return 0;
    fprintf(f, "%d %lld\n", (int)getpid(), (long long)hwnd);
    fclose(f);
    return rename(temp, path) == 0;
}

intptr_t GetForegroundWindow(void)
{
    char path[1024];
    intptr_t hwnd = 0;
    foreground_path(path, sizeof path);
    return read_prop(path, &hwnd) == 0 ? hwnd : 0;
}

int AttachThreadInput(uint32_t attach, uint32_t attach_to, int do_attach)
{
    return 1;
}

int FlashWindowEx(const flashwinfo_t *info)
{
    return info && info->hwnd && info->hwnd == GetForegroundWindow();
}
