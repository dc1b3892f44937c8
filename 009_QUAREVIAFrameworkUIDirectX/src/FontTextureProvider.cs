/*
 * Builds a glyph atlas on the GPU. Each character is rendered with GDI, through a surface device
 * context, into two same-sized textures: white text on black and black text on white. Its
 * normalized rectangle is cached per character. GetTextureCoordinates adds glyphs on demand, and a
 * running cursor places them left to right, wrapping to new rows. LoadResources must run before
 * any glyph is requested, because it creates both textures and reserves the ellipsis and solid
 * cells first.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;
using RectangleDrawFunction = System.Action<System.IntPtr>;
using GdiRectangle = System.Drawing.Rectangle;
using GdiRectangleF = System.Drawing.RectangleF;
using GdiSize = System.Drawing.Size;
using GdiColor = System.Drawing.Color;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal sealed class FontTextureProvider : IDisposable
  {
    private const int GLYPH_PADDING = 1;
    private const int GLYPH_NUMBER_TO_FIT_IN_ROW = 30;
    private readonly FontInfoProvider _fontInfoProvider;
    private DeviceContext _deviceContext;
    private Texture _glyphImagesWhiteOnBlackTexture;
    private Texture _glyphImagesBlackOnWhiteTexture;
    /// <summary>
    /// Prefilled with Empty for codes 32 to 255 so those codes use the array path. Empty marks a
    /// glyph that has not been drawn yet.
    /// </summary>
    private readonly FastIndexMap<TextureCoordinates> _textureCoordinatesMap;
    /// <summary>
    /// Square, in pixels. Every pixel rectangle is divided by it to get texture coordinates.
    /// </summary>
    private GdiSize _textureSize;
    /// <summary>
    /// Next free atlas position. Y only grows, while X resets when a row wraps.
    /// </summary>
    private int _currentCursorX;
    private int _currentCursorY;

    #region [ Constructor ]

    public FontTextureProvider(FontInfoProvider fontInfoProvider)
    {
      _fontInfoProvider = fontInfoProvider;
      var textureDimension = getTextureDimension(_fontInfoProvider.GlyphHeight);
      _textureSize = new GdiSize(textureDimension, textureDimension);
      _textureCoordinatesMap = new FastIndexMap<TextureCoordinates>(32, 255);
      for (char fontGlyphSymbol = (char) 32; fontGlyphSymbol <= (char) 255; ++fontGlyphSymbol)
        _textureCoordinatesMap[fontGlyphSymbol] = TextureCoordinates.Empty;
    }

    #endregion

    #region [ Properties ]

    public TextureCoordinates EllipsisTexture { get; private set; }

    public TextureCoordinates SolidTexture { get; private set; }
    public Texture GlyphImagesWhiteOnBlackTexture { get { return _glyphImagesWhiteOnBlackTexture; } }
    public Texture GlyphImagesBlackOnWhiteTexture { get { return _glyphImagesBlackOnWhiteTexture; } }

    #endregion

    #region [ Public ]

    public TextureCoordinates GetTextureCoordinates(char glyphCode)
    {
      TextureCoordinates textureCoordinates;
      // A cached value other than Empty means the glyph is already in the atlas. A character
      // outside 32..255 misses in the dictionary on first use, is drawn, and is then stored there.
      if (_textureCoordinatesMap.TryGetValue(glyphCode, out textureCoordinates) && !textureCoordinates.Equals(TextureCoordinates.Empty))
        return textureCoordinates;
      textureCoordinates = createGlyphImage(glyphCode.ToString(), _fontInfoProvider.GetGlyphInfo(glyphCode), new int[0]);
      _textureCoordinatesMap[glyphCode] = textureCoordinates;
      return textureCoordinates;
    }

    /// <summary>
    /// Maps a glyph rectangle clipped on screen back into the atlas. It converts the pixel offset
    /// and size of the clipped part into texture units, which works because a glyph cell has the
    /// same pixel size on screen and in the atlas. Example: in a 512 texture with glyph Left 0.1, a
    /// clip starting 4 px into the glyph and 6 px wide gives Left 0.1 + 4/512 ≈ 0.1078 and Right ≈
    /// 0.1195.
    /// </summary>
    public TextureCoordinates GetTrimmedTextureCoordinates(
      TextureCoordinates textureCoordinates,
      GdiRectangleF glyphRectangle,
      GdiRectangleF trimmedRectangle)
    {
      TextureCoordinates sourceCoordinates = textureCoordinates;
      var normalizedOffsetLeft = (trimmedRectangle.X - glyphRectangle.X) / _textureSize.Width;
      var normalizedOffsetTop = (trimmedRectangle.Y - glyphRectangle.Y) / _textureSize.Height;
      var normalizedWidth = trimmedRectangle.Width / _textureSize.Width;
      var normalizedHeight = trimmedRectangle.Height / _textureSize.Height;
      return new TextureCoordinates(
        sourceCoordinates.Left + normalizedOffsetLeft,
        sourceCoordinates.Top + normalizedOffsetTop,
        sourceCoordinates.Left + normalizedOffsetLeft + normalizedWidth,
        sourceCoordinates.Top + normalizedOffsetTop + normalizedHeight);
    }

    public void LoadResources(DeviceContext deviceContext)
    {
      _deviceContext = deviceContext;
      // X8R8G8B8 is a format for which Direct3D 9 surfaces can hand out a GDI device context,
      // which drawToTexture needs.
      _glyphImagesWhiteOnBlackTexture = new Texture(
        _deviceContext.Device,
        _textureSize.Width,
        _textureSize.Height,
        1,
        Usage.Dynamic,
        Format.X8R8G8B8,
        Pool.Default);
      _glyphImagesBlackOnWhiteTexture = new Texture(
        _deviceContext.Device,
        _textureSize.Width,
        _textureSize.Height,
        1,
        Usage.Dynamic,
        Format.X8R8G8B8,
        Pool.Default);
      // The ellipsis and solid cells are placed before any text glyph.
      prepareEllipsisImage();
      prepareSolidImage();
    }

    public void Dispose()
    {
      DisposeUtility.Dispose(ref _glyphImagesWhiteOnBlackTexture);
      DisposeUtility.Dispose(ref _glyphImagesBlackOnWhiteTexture);
    }

    #endregion

    #region [ Private ]

    /// <summary>
    /// Examples: glyph height 16 gives 480, height 5 gives 256, and height 200 gives 4096.
    /// </summary>
    private static int getTextureDimension(int glyphHeight)
    {
      // The texture is sized to hold 30 glyphs in a row, limited to the range from 256 to 4096.
      return Math.Max(256, Math.Min(4096, glyphHeight * GLYPH_NUMBER_TO_FIT_IN_ROW));
    }

    private void prepareEllipsisImage()
    {
      // The ellipsis is drawn as three dots, using the dot's Width for both spacing values. The
      // cell size comes from EllipsisCharacter.
      GlyphInfo glyphInfo = _fontInfoProvider.GetGlyphInfo('.');
      int[] glyphSpaces = new[] { glyphInfo.Width, glyphInfo.Width };
      EllipsisTexture = createGlyphImage("...", _fontInfoProvider.EllipsisCharacter, glyphSpaces);
    }

    private void prepareSolidImage()
    {
      // Reserves a square cell GlyphHeight pixels on each side, with no wrap offset.
      checkAndMoveCurrentTextureCursor(_fontInfoProvider.GlyphHeight, 0);
      GdiRectangle solidRectange = new GdiRectangle(_currentCursorX, _currentCursorY, _fontInfoProvider.GlyphHeight, _fontInfoProvider.GlyphHeight);
      SolidTexture = convertToTextureCoordinates(solidRectange);
      _currentCursorX += _fontInfoProvider.GlyphHeight;
      fillRectOnTexture(_glyphImagesWhiteOnBlackTexture, GdiColor.Black, solidRectange);
      fillRectOnTexture(_glyphImagesWhiteOnBlackTexture, GdiColor.White, solidRectange);
    }

    private TextureCoordinates createGlyphImage(string glyphSymbol, GlyphInfo glyphInfo, int[] spacings)
    {
      // Fit is checked with the advance Width and the Offset, but the cell is GlyphWidth wide.
      // Coordinates are taken before the cursor moves. Both textures get the same rectangle, so
      // one set of coordinates serves both.
      checkAndMoveCurrentTextureCursor(glyphInfo.Width, glyphInfo.Offset);
      GdiRectangle glyphRectangle = new GdiRectangle(_currentCursorX, _currentCursorY, glyphInfo.GlyphWidth, _fontInfoProvider.GlyphHeight);
      TextureCoordinates textureCoordinates = convertToTextureCoordinates(glyphRectangle);
      _currentCursorX += glyphInfo.GlyphWidth;
      addGlyphImageToTexture(_glyphImagesWhiteOnBlackTexture, GdiColor.Black, GdiColor.White, glyphRectangle, glyphInfo, glyphSymbol, spacings);
      addGlyphImageToTexture(_glyphImagesBlackOnWhiteTexture, GdiColor.White, GdiColor.Black, glyphRectangle, glyphInfo, glyphSymbol, spacings);
      return textureCoordinates;
    }

    /// <summary>
    /// Lends the top surface level's GDI device context to drawFunction. The finally block releases
    /// that context and disposes the surface even when drawing throws.
    /// </summary>
    public static void drawToTexture(Texture texture, RectangleDrawFunction drawFunction)
    {
      Surface surface = texture.GetSurfaceLevel(0);
      IntPtr dc = IntPtr.Zero;
      try
      {
        dc = surface.GetDC();
        drawFunction(dc);
      }
      finally
      {
        surface.ReleaseDC(dc);
        DisposeUtility.Dispose(ref surface);
      }
    }

    /// <summary>
    /// The cell is filled with the background color before the text is drawn opaquely, so earlier
    /// content inside the cell does not remain.
    /// </summary>
    private void addGlyphImageToTexture(Texture texture, GdiColor backColor, GdiColor textColor, GdiRectangle rectangle, GlyphInfo glyphInfo, string glyphSymbol, int[] spacings)
    {
      drawToTexture(texture, hdc =>
      {
        TextWin32Utility.SetBkColor(hdc, backColor);
        TextWin32Utility.SetTextColor(hdc, textColor);
        TextWin32Utility.SetBackgroundMode(hdc, TextWin32Utility.BackgroundMode.Opaque);
        TextWin32Utility.SelectObject(hdc, _fontInfoProvider.NativeFontHandle);
        fillRect(hdc, rectangle, backColor);
        drawGlyph(hdc, glyphSymbol, glyphInfo, rectangle, spacings);
      });
    }

    private static void fillRectOnTexture(Texture texture, GdiColor fillColor, GdiRectangle rectangle)
    {
      drawToTexture(texture, hdc =>
      {
        TextWin32Utility.SetBkColor(hdc, fillColor);
        TextWin32Utility.SetBackgroundMode(hdc, TextWin32Utility.BackgroundMode.Opaque);
        fillRect(hdc, rectangle, fillColor);
      });
    }

    /// <summary>
    /// Adds 3 pixels, then wraps when the cell would cross the right edge minus padding. Example:
    /// with texture 480 and width 10, cursor 467 becomes 470, which exceeds 469, so X becomes
    /// -newLineOffset and Y moves down by GlyphHeight + 2. When no row fits below, Verify reports
    /// that the atlas is full.
    /// </summary>
    private void checkAndMoveCurrentTextureCursor(int width, int newLineOffset)
    {
      // Since italic symbols are not vertical lines, their width could be bigger then physical width of its bounding box
      // (width + offset could exceed texture borders), so we need to move them back to avoid overlapping symbols.
      // We also need indents between symbols in case of linearly filtering. 
      _currentCursorX += GLYPH_PADDING * 3;
      if (_currentCursorX > _textureSize.Width - width - GLYPH_PADDING)
      {
        _currentCursorX = -newLineOffset;
        _currentCursorY += _fontInfoProvider.GlyphHeight + (GLYPH_PADDING * 2);
      }
      if (_currentCursorY > _textureSize.Height - _fontInfoProvider.GlyphHeight - GLYPH_PADDING)
        QUAREVIAUtils.Verify(false, "[FontTextureProvider] Cannot find enough room for new item.");
    }

    private static void drawGlyph(IntPtr hdc, string glyphSymbol, GlyphInfo glyphInfo, GdiRectangle rectangle, int[] spacings)
    {
      // The drawing origin is shifted by -Offset relative to the cell's left edge.
      var lineOffset = -glyphInfo.Offset;
      TextWin32Utility.DrawText(hdc, rectangle.X + lineOffset, rectangle.Y, false, rectangle, glyphSymbol, spacings);
    }

    /// <summary>
    /// Divides pixel edges by the texture size. Example: rectangle (100, 20, 12, 16) in a 480
    /// texture gives (0.2083, 0.0417, 0.2333, 0.075).
    /// </summary>
    private TextureCoordinates convertToTextureCoordinates(GdiRectangle rectangle)
    {
      return new TextureCoordinates(
        (float) rectangle.X / _textureSize.Width,
        (float) rectangle.Y / _textureSize.Height,
        (float) rectangle.Right / _textureSize.Width,
        (float) rectangle.Bottom / _textureSize.Height);
    }

    private static void fillRect(IntPtr hdc, GdiRectangle rectangle, GdiColor color)
    {
      // A temporary brush is created, selected, used and deleted for each fill.
      IntPtr brush = TextWin32Utility.CreateSolidBrush(color);
      TextWin32Utility.SelectObject(hdc, brush);
      TextWin32Utility.FillRect(hdc, rectangle, brush);
      TextWin32Utility.DeleteObject(brush);
    }

    #endregion
  }
}
