/*
 * Immutable description of one textured quad: its screen bounds, a depth value, and the atlas
 * rectangle to sample.
 */
using GdiRectangleF = System.Drawing.RectangleF;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal struct SpriteInfo
  {
    #region [ Fields ]

    public readonly GdiRectangleF Bounds;
    public readonly float Depth;
    public readonly TextureCoordinates TextureCoordinates;

    #endregion

    #region [ Constructor ]

    public SpriteInfo(GdiRectangleF bounds, float depth, TextureCoordinates textureCoordinates)
    {
      Bounds = bounds;
      Depth = depth;
      TextureCoordinates = textureCoordinates;
    }

    #endregion
  }
}
