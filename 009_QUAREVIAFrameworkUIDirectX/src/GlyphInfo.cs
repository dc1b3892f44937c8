/*
 * Per-character metrics: GlyphWidth sizes the drawn cell, Width advances the pen,
 * WidthPlusOverhang is tested against the ellipsis limit, and Offset shifts the glyph
 * horizontally.
 */
namespace QUAREVIA.Framework.UI.DirectX
{
  internal struct GlyphInfo
  {
    #region [ Fields ]

    public readonly int GlyphWidth;
    public readonly int Offset;
    public readonly int WidthPlusOverhang;
    public readonly int Width;

    #endregion

    #region [ Public Constructors ]

    /// <summary>
    /// Arguments come in a different order from the fields, with offset last.
    /// </summary>
    public GlyphInfo(int glyphWidth, int width, int widthPlusOverhang, int offset)
    {
      GlyphWidth = glyphWidth;
      Width = width;
      WidthPlusOverhang = widthPlusOverhang;
      Offset = offset;
    }

    #endregion
  }
}
