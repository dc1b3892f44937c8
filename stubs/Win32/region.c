/*
 * Stand-in for the region calls of gdi32/user32 that the grids make under Mono (147 Win32, 032's quote
 * board grid): a region handle is a GDI+ region of libgdiplus, which is what Mono's Region.FromHrgn takes.
 * The window system here keeps no update regions, so a window's update region is the whole window.
 * PatBlt draws on the device context Mono's Graphics.GetHdc hands out, which is the libgdiplus graphics;
 * GDI+ has no raster operations, so a pattern (054's inverted drag frame and sizer line, drawn anew with
 * each paint) is filled in black.
 */
#include <stdint.h>

typedef struct { int X, Y, Width, Height; } GpRect;

extern int GdipCreateRegionRectI(const GpRect *rect, void **region);
extern int GdipSetInfinite(void *region);
extern int GdipDeleteRegion(void *region);
extern int GdipCreateSolidFill(unsigned int argb, void **brush);
extern int GdipFillRectangleI(void *graphics, void *brush, int x, int y, int width, int height);
extern int GdipDeleteBrush(void *brush);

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

int PatBlt(void *hdc, int x, int y, int width, int height, unsigned int rop)
{
    void *brush = 0;
    (void)rop;
    if (GdipCreateSolidFill(0xFF000000u, &brush) != 0)
        return 0;
    int status = GdipFillRectangleI(hdc, brush, x, y, width, height);
    GdipDeleteBrush(brush);
    return status == 0;
}
