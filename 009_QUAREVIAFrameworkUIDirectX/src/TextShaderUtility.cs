/*
 * Chooses pixel shaders and GDI font quality from the font smoothing settings. Only smoothing
 * enabled with type 2 selects ClearType. That case uses three shaders, one per color channel, each
 * paired with the write mask for its channel. Every other setting gets one antialiasing shader
 * that writes all channels. GetFontQuality uses the same test, so glyphs get ClearType quality
 * exactly when the ClearType shaders are chosen and non-antialiased quality otherwise.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal static class TextShaderUtility
  {
    private const int CLEAR_TYPE_FONT_SMOOTHING_TYPE = 2;
    private const int ANTIALIASING_FONT_SMOOTHING_TYPE = 1;

    public static IEnumerable<Pair<ColorWriteEnable, byte[]>> GetPixelShaders(bool isFontSmoothingEnabled, int fontSmoothingType)
    {
      if (isFontSmoothingEnabled && fontSmoothingType == CLEAR_TYPE_FONT_SMOOTHING_TYPE)
      {
        return new[]
               {
                 new Pair<ColorWriteEnable, byte[]>(ColorWriteEnable.Red, getClearTypePixelShader(ColorWriteEnable.Red)), 
                 new Pair<ColorWriteEnable, byte[]>(ColorWriteEnable.Green, getClearTypePixelShader(ColorWriteEnable.Green)), 
                 new Pair<ColorWriteEnable, byte[]>(ColorWriteEnable.Blue, getClearTypePixelShader(ColorWriteEnable.Blue))
               };
      }
      return new[] { new Pair<ColorWriteEnable, byte[]>(ColorWriteEnable.All, Resources.AntialiasingTextShader) };
    }

    public static TextWin32Utility.FontQuality GetFontQuality(bool isFontSmoothingEnabled, int fontSmoothingType)
    {
      if (isFontSmoothingEnabled && fontSmoothingType == CLEAR_TYPE_FONT_SMOOTHING_TYPE)
        return TextWin32Utility.FontQuality.CLEARTYPE_QUALITY;
      return TextWin32Utility.FontQuality.NONANTIALIASED_QUALITY;
    }

    /// <summary>
    /// Maps a single channel flag to its shader bytes. Any other flag, including All, fails Verify
    /// and returns null.
    /// </summary>
    private static byte[] getClearTypePixelShader(ColorWriteEnable colorToWrite)
    {
      switch (colorToWrite)
      {
        case ColorWriteEnable.Red:
          return Resources.ClearTypeTextShaderRed;
        case ColorWriteEnable.Green:
          return Resources.ClearTypeTextShaderGreen;
        case ColorWriteEnable.Blue:
          return Resources.ClearTypeTextShaderBlue;
        default:
          QUAREVIAUtils.Verify(false, "Unknown color write flag type.");
          return null;
      }
    }
  }
}
