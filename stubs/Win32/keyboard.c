/*
 * Stand-in for the keyboard part of the Windows API (user32) that the framework's UI calls: key
 * names of the US English layout (LoadKeyboardLayout, MapVirtualKeyEx, GetKeyNameText) and the
 * caret calls (HideCaret, ShowCaret), which fail here since Mono's text boxes draw their own caret.
 * Strings are UTF-8 (CharSet.Auto under Mono).
 */
#include <stdint.h>
#include <string.h>

#define US_ENGLISH_LAYOUT ((intptr_t)0x04090409)
#define MAPVK_VK_TO_VSC 0

/* Virtual-key code -> scan code of the US English layout (0 where the layout has none). */
static uint32_t vk_to_scan(uint32_t vk)
{
    static const struct { uint8_t vk, scan; } table[] = {
        {0x08, 0x0E}, {0x09, 0x0F}, {0x0D, 0x1C}, {0x10, 0x2A}, {0x11, 0x1D}, {0x12, 0x38}, {0x13, 0x45},
        {0x14, 0x3A}, {0x1B, 0x01}, {0x20, 0x39}, {0x21, 0x49}, {0x22, 0x51}, {0x23, 0x4F}, {0x24, 0x47},
        {0x25, 0x4B}, {0x26, 0x48}, {0x27, 0x4D}, {0x28, 0x50}, {0x2C, 0x54}, {0x2D, 0x52}, {0x2E, 0x53},
        {0x30, 0x0B}, {0x31, 0x02}, {0x32, 0x03}, {0x33, 0x04}, {0x34, 0x05}, {0x35, 0x06}, {0x36, 0x07},
        {0x37, 0x08}, {0x38, 0x09}, {0x39, 0x0A},
        {0x41, 0x1E}, {0x42, 0x30}, {0x43, 0x2E}, {0x44, 0x20}, {0x45, 0x12}, {0x46, 0x21}, {0x47, 0x22},
        {0x48, 0x23}, {0x49, 0x17}, {0x4A, 0x24}, {0x4B, 0x25}, {0x4C, 0x26}, {0x4D, 0x32}, {0x4E, 0x31},
        {0x4F, 0x18}, {0x50, 0x19}, {0x51, 0x10}, {0x52, 0x13}, {0x53, 0x1F}, {0x54, 0x14}, {0x55, 0x16},
        {0x56, 0x2F}, {0x57, 0x11}, {0x58, 0x2D}, {0x59, 0x15}, {0x5A, 0x2C},
        {0x60, 0x52}, {0x61, 0x4F}, {0x62, 0x50}, {0x63, 0x51}, {0x64, 0x4B}, {0x65, 0x4C}, {0x66, 0x4D},
        {0x67, 0x47}, {0x68, 0x48}, {0x69, 0x49}, {0x6A, 0x37}, {0x6B, 0x4E}, {0x6D, 0x4A}, {0x6E, 0x53},
        {0x6F, 0x35},
        {0x70, 0x3B}, {0x71, 0x3C}, {0x72, 0x3D}, {0x73, 0x3E}, {0x74, 0x3F}, {0x75, 0x40}, {0x76, 0x41},
        {0x77, 0x42}, {0x78, 0x43}, {0x79, 0x44}, {0x7A, 0x57}, {0x7B, 0x58},
        {0x90, 0x45}, {0x91, 0x46}, {0xA0, 0x2A}, {0xA1, 0x36}, {0xA2, 0x1D}, {0xA3, 0x1D}, {0xA4, 0x38},
        {0xA5, 0x38},
        {0xBA, 0x27}, {0xBB, 0x0D}, {0xBC, 0x33}, {0xBD, 0x0C}, {0xBE, 0x34}, {0xBF, 0x35}, {0xC0, 0x29},
        {0xDB, 0x1A}, {0xDC, 0x2B}, {0xDD, 0x1B}, {0xDE, 0x28}, {0xE2, 0x56},
    };
    for (size_t i = 0; i < sizeof(table) / sizeof(table[0]); i++)
        if (table[i].vk == vk)
            return table[i].scan;
    return 0;
}

/* Name of a scan code; extended keys (the grey keys beside the keypad) have names of their own. */
static const char *scan_name(uint32_t scan, int extended)
{
    static const char *names[0x59] = {
        0, "Esc", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", "=", "Backspace", "Tab",
        "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", "[", "]", "Enter", "Ctrl", "A", "S",
        "D", "F", "G", "H", "J", "K", "L", ";", "'", "`", "Shift", "\\", "Z", "X", "C", "V",
        "B", "N", "M", ",", ".", "/", "Right Shift", "Num *", "Alt", "Space", "Caps Lock", "F1", "F2", "F3",
        "F4", "F5", "F6", "F7", "F8", "F9", "F10", "Pause", "Scroll Lock", "Num 7", "Num 8", "Num 9", "Num -", "Num 4", "Num 5", "Num 6",
        "Num +", "Num 1", "Num 2", "Num 3", "Num 0", "Num Del", "Sys Req", 0, "\\", "F11", "F12",
    };
    if (extended) {
        switch (scan) {
        case 0x1C: return "Num Enter";
        case 0x1D: return "Right Ctrl";
        case 0x35: return "Num /";
        case 0x37: return "Prnt Scrn";
        case 0x38: return "Right Alt";
        case 0x45: return "Num Lock";
        case 0x46: return "Break";
        case 0x47: return "Home";
        case 0x48: return "Up";
        case 0x49: return "Page Up";
        case 0x4B: return "Left";
        case 0x4D: return "Right";
        case 0x4F: return "End";
        case 0x50: return "Down";
        case 0x51: return "Page Down";
        case 0x52: return "Insert";
        case 0x53: return "Delete";
        }
    }
    return scan < sizeof(names) / sizeof(names[0]) ? names[scan] : 0;
}

intptr_t LoadKeyboardLayout(const char *klid, uint32_t flags)
{
    (void)flags;
    return klid != 0 && strcmp(klid, "00000409") == 0 ? US_ENGLISH_LAYOUT : 0;
}

uint32_t MapVirtualKeyEx(uint32_t code, uint32_t map_type, intptr_t layout)
{
    return map_type == MAPVK_VK_TO_VSC && layout == US_ENGLISH_LAYOUT ? vk_to_scan(code) : 0;
}

int GetKeyNameText(int32_t lparam, char *buffer, int size)
{
    const char *name = scan_name(((uint32_t)lparam >> 16) & 0xFF, (lparam >> 24) & 1);
    if (name == 0 || buffer == 0 || size <= 0)
        return 0;
    int length = (int)strlen(name);
    if (length >= size)
        length = size - 1;
    memcpy(buffer, name, (size_t)length);
    buffer[length] = 0;
    return length;
}

int HideCaret(intptr_t hwnd)
{
    (void)hwnd;
    return 0;
}

int ShowCaret(intptr_t hwnd)
{
    (void)hwnd;
    return 0;
}
