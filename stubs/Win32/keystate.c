/*
 * Stand-in for GetKeyState of the Windows API (user32): whether a key is down now, read from the X
 * server's keyboard (XQueryKeymap of libX11, loaded when first asked). The high bit (a negative
 * result) means down; the toggle bit is not kept. Without a display every key reads as up.
 */
#include <dlfcn.h>
#include <stdint.h>

typedef void *(*open_display_fn)(const char *);
typedef int (*query_keymap_fn)(void *, char[32]);
typedef unsigned char (*keysym_to_keycode_fn)(void *, unsigned long);

/* Virtual-key code -> X keysym: letters (lower case), digits and space as they are, the rest by table. */
static unsigned long vk_to_keysym(int vk)
{
    static const struct { uint8_t vk; unsigned long keysym; } table[] = {
        {0x08, 0xff08}, {0x09, 0xff09}, {0x0D, 0xff0d}, {0x10, 0xffe1}, {0x11, 0xffe3}, {0x12, 0xffe9},
        {0x1B, 0xff1b}, {0x25, 0xff51}, {0x26, 0xff52}, {0x27, 0xff53}, {0x28, 0xff54}, {0x2E, 0xffff},
        {0xA0, 0xffe1}, {0xA1, 0xffe2}, {0xA2, 0xffe3}, {0xA3, 0xffe4}, {0xA4, 0xffe9}, {0xA5, 0xffea},
    };
    if ((vk >= '0' && vk <= '9') || vk == ' ') return (unsigned long)vk;
    if (vk >= 'A' && vk <= 'Z') return (unsigned long)(vk - 'A' + 'a');
    for (unsigned i = 0; i < sizeof table / sizeof table[0]; i++)
        if (table[i].vk == vk) return table[i].keysym;
    return 0;
}

short GetKeyState(int vk)
{
    static void *display;
    static query_keymap_fn query_keymap;
    static keysym_to_keycode_fn keysym_to_keycode;
    if (!display) {
        void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
        open_display_fn open_display = x11 ? (open_display_fn)dlsym(x11, "XOpenDisplay") : 0;
        query_keymap = x11 ? (query_keymap_fn)dlsym(x11, "XQueryKeymap") : 0;
        keysym_to_keycode = x11 ? (keysym_to_keycode_fn)dlsym(x11, "XKeysymToKeycode") : 0;
        display = open_display && query_keymap && keysym_to_keycode ? open_display(0) : 0;
    }
    unsigned long keysym = vk_to_keysym(vk);
    if (!display || !keysym) return 0;
    char keys[32];
    unsigned char code = keysym_to_keycode(display, keysym);
    query_keymap(display, keys);
    return code && (keys[code / 8] & (1 << (code % 8))) ? (short)0x8000 : 0;
}
