/*
 * Stand-in for the region calls of gdi32/user32 that the grids make under Mono (147 Win32, 032's quote
 * board grid): a region handle is a GDI+ region of libgdiplus, which is what Mono's Region.FromHrgn takes.
 * The window system here keeps no update regions, so a window's update region is the whole window.
 */
#include <stdint.h>

typedef struct { int X, Y, Width, Height; } GpRect;

extern int GdipCreateRegionRectI(const GpRect *rect, void **region);
extern int GdipSetInfinite(void *region);
extern int GdipDeleteRegion(void *region);

#define SIMPLEREGION 2

void *CreateRectRgn(int left, int top, int right, int bottom)
{
    GpRect rect = { left, top, right - left, bottom - top };
    void *region = 0;
    GdipCreateRegionRectI(&rect, &region);
    return region;
}

int GetUpdateRgn(intptr_t hwnd, void *region, int erase)
{
    (void)hwnd;
    (void)erase;
    GdipSetInfinite(region);
    return SIMPLEREGION;
}

int DeleteObject(void *object)
{
    return GdipDeleteRegion(object) == 0;
}
