/*
 * Turns a string into a TextInfo and fits it to a rectangle. CreateTextInfo lays out glyphs along
 * one line from the rectangle's top-left corner and cuts at the right edge, optionally ending with
 * an ellipsis. AlignText shifts the line according to StringFormat alignment. TrimText clips
 * glyphs to the rectangle and narrows the atlas coordinates of partly visible ones. Metrics come
 * from FontInfoProvider and coordinates from FontTextureProvider, which may draw new glyphs during
 * layout.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using RectangleF = System.Drawing.RectangleF;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal static class TextInfoBuilder
  {
    #region [ Public methods ]

    public static TextInfo CreateTextInfo(FontInfoProvider fontInfoProvider, FontTextureProvider fontTextureProvider,
      string text, Rectangle textRect, bool isEllipsis)
    {
      int textLength = text.Length;
      TextInfo textInfo = new TextInfo(textLength);
      char[] glyphCodes = text.ToCharArray();
      float currentPosX = textRect.Left;
      float currentPosY = textRect.Top;
      var lineBreakIndex = -1;
      var ellipsisInfo = fontInfoProvider.EllipsisCharacter;
      // With an ellipsis, the glyph limit is pulled in by the ellipsis width plus overhang.
      // Example: Right 100 and an ellipsis of 12 give 88.
      int maximumTextPosX = textRect.Right - (isEllipsis ? ellipsisInfo.WidthPlusOverhang : 0);
      int glyphIndex = -1;
      float glyphPosX = -1;
      for (var i = 0; i < textLength; ++i)
      {
        var currentChar = glyphCodes[i];
        var glyphInfo = fontInfoProvider.GetGlyphInfo(currentChar);
        // Records only the first glyph that would pass that limit. A glyph at x 80 with width plus
        // overhang 10 reaches 90 > 88, so it becomes the ellipsis position.
        if (isEllipsis && glyphIndex == -1)
        {
          if (currentPosX + glyphInfo.WidthPlusOverhang > maximumTextPosX)
          {
            glyphIndex = i;
            glyphPosX = currentPosX;
          }
        }
        textInfo.TextureCoordinates[i] = fontTextureProvider.GetTextureCoordinates(currentChar);
        textInfo.Rectangles[i] = new RectangleF(
          currentPosX + glyphInfo.Offset,
          currentPosY,
          glyphInfo.GlyphWidth,
          fontInfoProvider.GlyphHeight);
        currentPosX += glyphInfo.Width;
        // The glyph that pushes the pen past Right is still kept and its index recorded. Later
        // array slots stay default and are cut away below.
        if (currentPosX > textRect.Right)
        {
          lineBreakIndex = i;
          break;
        }
      }

      // If text length is small enough to fit the text rectangle - return it. 
      if (lineBreakIndex == -1)
        return textInfo;

      // Otherwise - trim text to fit the rectangle
      if (isEllipsis)
      {
        // The glyph at glyphIndex is replaced by the ellipsis cell at that glyph's pen position,
        // and every glyph after it is dropped.
        textInfo.TextureCoordinates[glyphIndex] = fontTextureProvider.EllipsisTexture;
        textInfo.Rectangles[glyphIndex] = new RectangleF(
          glyphPosX + ellipsisInfo.Offset,
          currentPosY,
          ellipsisInfo.GlyphWidth,
          fontInfoProvider.GlyphHeight);
        return new TextInfo(textInfo, 0, glyphIndex);
      }

      // If the first glyph alone already overflows, an empty line is returned. Otherwise glyphs
      // 0..lineBreakIndex are kept, including the overflowing one.
      if (lineBreakIndex == 0)
        return new TextInfo(0);
      return new TextInfo(textInfo, 0, lineBreakIndex);
    }

    public static void AlignText(TextInfo textInfo, Rectangle textBounds, StringFormat stringFormat)
    {
      var textInfoBounds = textInfo.CalculateBounds();
      // Bounds are truncated to int. Example: for a box 100 wide and text 40.7 wide, centering
      // gives (100 - 40) / 2 = 30.
      var offsetX = calculateCoordinateOffset(stringFormat.Alignment, textBounds.Width, (int)textInfoBounds.Width);
      var offsetY = calculateCoordinateOffset(stringFormat.LineAlignment, textBounds.Height, (int)textInfoBounds.Height);
      textInfo.Offset(offsetX, offsetY);
    }

    /// <summary>
    /// Entries of the passed TextInfo may be overwritten in place before the trimmed copy is
    /// returned.
    /// </summary>
    public static TextInfo TrimText(TextInfo textInfo, Rectangle textRect, FontTextureProvider textureProvider)
    {
      RectangleF textProviderRect =
        new RectangleF(textRect.X, textRect.Y, textRect.Width, textRect.Height);
      var textInfoRect = textInfo.CalculateBounds();
      var intersectRectangle = RectangleF.Intersect(textInfoRect, textProviderRect);

      // If whole text is in bounds, or there is no text at all - return it as it is. 
      if (textInfoRect == intersectRectangle)
        return textInfo;
      if (textInfoRect == RectangleF.Empty)
        return new TextInfo(0);

      // else if part of text is not in bounds - trim it. 
      int firstIndex = -1;
      int lastIndex = 0;
      for (int i = 0, textLength = textInfo.Rectangles.Length; i < textLength; ++i)
      {
        RectangleF glyphRect = textInfo.Rectangles[i];
        var segment = RectangleF.Intersect(glyphRect, textProviderRect);
        if (segment == RectangleF.Empty)
        {
          if (firstIndex != -1)
            break;
          continue;
        }
        if (firstIndex == -1)
          firstIndex = i;
        lastIndex = i;
        // Fully visible glyphs keep their data. Partly visible ones get the clipped rectangle and
        // the matching part of their atlas coordinates.
        if (segment == glyphRect)
          continue;
        textInfo.TextureCoordinates[i] = textureProvider
          .GetTrimmedTextureCoordinates(textInfo.TextureCoordinates[i], glyphRect, segment);
        textInfo.Rectangles[i] = segment;
      }
      if (firstIndex == -1)
        return new TextInfo(0);
      return new TextInfo(textInfo, firstIndex, lastIndex);
    }

    #endregion

    #region [ Private Methods ]

    /// <summary>
    /// Integer division rounds toward zero. The offset becomes negative when the text is larger
    /// than the box, so centered or far-aligned text then starts before the box edge. Example: box
    /// 101 and text 40 give 30 for Center and 61 for Far.
    /// </summary>
    private static int calculateCoordinateOffset(StringAlignment alignment, int textBorderDimension, int textBoundsDimension)
    {
      switch (alignment)
      {
        case StringAlignment.Center:
          return (textBorderDimension - textBoundsDimension) / 2;
        case StringAlignment.Near:
          return 0;
        case StringAlignment.Far:
          return textBorderDimension - textBoundsDimension;
        default:
          QUAREVIAUtils.Verify(false, "Current string alignment type is not supported: {0}", alignment);
          return 0;
      }
    }

    #endregion
  }
}
