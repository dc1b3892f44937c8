/*
 * Holds one laid-out line of text as two parallel arrays, with a screen rectangle and atlas
 * coordinates per glyph. Index i in both arrays describes the same glyph. The line can be shifted
 * as a whole or cut down to an index range.
 */
using QUAREVIA.Framework.Core.Utility;
using System;
using GdiRectangleF = System.Drawing.RectangleF;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal sealed class TextInfo
  {
    #region [ Fields ]

    public readonly GdiRectangleF[] Rectangles;
    public readonly TextureCoordinates[] TextureCoordinates;

    #endregion

    #region [ Constructor ]

    public TextInfo(int count)
    {
      Rectangles = new GdiRectangleF[count];
      TextureCoordinates = new TextureCoordinates[count];
    }

    /// <summary>
    /// Copies the inclusive range startIndex..finishIndex, so (2, 4) yields three glyphs. A length
    /// of zero or less fails Verify.
    /// </summary>
    public TextInfo(TextInfo textInfo, int startIndex, int finishIndex)
    {
      var textLength = finishIndex - startIndex + 1;
      QUAREVIAUtils.Verify(textLength > 0, "Invalid indices for trimming of TextInfo");
      Rectangles = new GdiRectangleF[textLength];
      TextureCoordinates = new TextureCoordinates[textLength];
      Array.Copy(textInfo.TextureCoordinates, startIndex, TextureCoordinates, 0, textLength);
      Array.Copy(textInfo.Rectangles, startIndex, Rectangles, 0, textLength);
    }

    #endregion

    #region [ Properties ]

    public bool IsEmpty { get { return Rectangles.Length == 0; } }

    #endregion

    #region [ Public ]

    public void Offset(float x, float y)
    {
      if (x == 0 && y == 0)
        return;
      int length = Rectangles.Length;
      for (int i = 0; i < length; i++)
        Rectangles[i].Offset(x, y);
    }

    /// <summary>
    /// Spans from the first glyph's top-left corner to the last glyph's right and bottom edges,
    /// which fits glyphs running left to right on one line. An empty line gives RectangleF.Empty.
    /// </summary>
    public GdiRectangleF CalculateBounds()
    {
      if (Rectangles.Length == 0)
        return GdiRectangleF.Empty;
      var firstRectangle = Rectangles[0];
      var lastRectangle = Rectangles[Rectangles.Length - 1];
      return new GdiRectangleF(
        firstRectangle.X,
        firstRectangle.Y,
        lastRectangle.Right - firstRectangle.X, 
        lastRectangle.Bottom - firstRectangle.Y);
    }

    #endregion
  }
}
