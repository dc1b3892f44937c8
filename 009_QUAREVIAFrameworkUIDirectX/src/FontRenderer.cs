/*
 * Draws and measures text in one font. Strings become glyph rectangles through TextInfoBuilder,
 * are queued as textured quads in a TextInfoBuffer, and that buffer is drawn with the font's glyph
 * textures bound. LoadResources must run before DrawString, Flush, Clear or Render, since it
 * creates the buffer. Per frame, strings are added, Flush copies them to the GPU buffer, Render
 * draws them and Clear empties the queue. The renderer disposes both providers it is given.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    internal sealed class FontRenderer : IDisposable
    {
        private readonly FontInfoProvider _fontInfoProvider;
        private FontTextureProvider _fontTextureProvider;
        private TextInfoBuffer _dynamicBuffer;

        public FontRenderer(FontInfoProvider fontInfoProvider, FontTextureProvider fontTextureProvider)
        {
            _fontInfoProvider = fontInfoProvider;
            _fontTextureProvider = fontTextureProvider;
        }

        public void LoadResources(DeviceContext deviceContext)
        {
            _dynamicBuffer = new TextInfoBuffer(deviceContext);
            _fontTextureProvider.LoadResources(deviceContext);
        }

        public void DrawString(string text, Rectangle rectangle, Color color, StringFormat stringFormat, float depth)
        {
            StringTrimming trimmingMode = stringFormat.Trimming;
            // Only no trimming or ellipsis trimming is accepted; any other StringTrimming mode
            // fails this check.
            QUAREVIAUtils.Verify(trimmingMode == StringTrimming.None || trimmingMode == StringTrimming.EllipsisCharacter,
                "Specified trimming is not supported {0}.", trimmingMode);

            TextInfo textInfo =
                TextInfoBuilder.CreateTextInfo(_fontInfoProvider, _fontTextureProvider, text, rectangle,
                    trimmingMode != StringTrimming.None);

            if (textInfo.IsEmpty)
            {
                // -- empty string to draw
                return;
            }

            TextInfoBuilder.AlignText(textInfo, rectangle, stringFormat);

            // Trimming runs after alignment, on glyph rectangles that are already positioned.
            textInfo = TextInfoBuilder.TrimText(textInfo, rectangle, _fontTextureProvider);

            _dynamicBuffer.AddTextInfo(textInfo, color, depth);
            if (_fontInfoProvider.IsUnderlined)
            {
                addUnderline(textInfo, color, depth);
            }
        }

        public Size MeasureString(string text, StringFormat format)
        {
            // Measures against a fixed 1000 by 1000 area with trimming off; the format argument is
            // not used.
            return TextInfoBuilder.CreateTextInfo(_fontInfoProvider, _fontTextureProvider, text, new Rectangle(0, 0, 1000, 1000), false).CalculateBounds().Size.ToSize();
        }

        public void Flush()
        {
            _dynamicBuffer.Flush();
        }

        public void Clear()
        {
            _dynamicBuffer.Clear();
        }

        public void Render(DeviceContext deviceContext)
        {
            if (_dynamicBuffer.IsEmpty)
            {
                return;
            }

            // Stage 0 gets the white-on-black glyph image and stage 1 the black-on-white one.
            deviceContext.Device.SetTexture(0, _fontTextureProvider.GlyphImagesWhiteOnBlackTexture);
            deviceContext.Device.SetTexture(1, _fontTextureProvider.GlyphImagesBlackOnWhiteTexture);

            _dynamicBuffer.Render();
        }

        public void Dispose()
        {
            // The font texture and font info providers passed in are disposed here.
            DisposeUtility.Dispose(ref _dynamicBuffer);
            DisposeUtility.Dispose(ref _fontTextureProvider);
            _fontInfoProvider.Dispose();
        }

        private void addUnderline(TextInfo textInfo, Color color, float depth)
        {
            RectangleF firstRect = textInfo.Rectangles[0];

            RectangleF lastRect = textInfo.Rectangles[textInfo.Rectangles.Length - 1];

            var underlineInfo = new TextInfo(1);

            // Adding Ascent moves from the line top to the baseline, and subtracting
            // UnderlinePosition moves further down when it is negative: with top 10, ascent 12 and
            // position -2, y is 24.
            float underlineYPosition = firstRect.Y + _fontInfoProvider.Ascent - _fontInfoProvider.UnderlinePosition;

            // The bar spans from the left of the first glyph rectangle to the right of the last
            // and is UnderlineWidth tall, which is at least 1 pixel.
            underlineInfo.Rectangles[0] = new RectangleF
                                          (
                                              firstRect.X,
                                              underlineYPosition,
                                              lastRect.Right - firstRect.Left,
                                              _fontInfoProvider.UnderlineWidth
                                          );
            underlineInfo.TextureCoordinates[0] = _fontTextureProvider.SolidTexture;

            // Depth is shifted by 0.05 so the bar does not share the glyphs' depth value.
            _dynamicBuffer.AddTextInfo(underlineInfo, color, depth - 0.05f);
        }
    }
}
