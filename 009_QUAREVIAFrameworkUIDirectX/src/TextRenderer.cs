/*
 * Draws text through cached per-font renderers and pixel shaders chosen from the system font
 * smoothing settings. Call BeginDraw each frame, then DrawString or MeasureString, then EndDraw.
 * BeginDraw rereads the smoothing settings and, if they changed, rebuilds the shaders and drops
 * the font renderers. DrawString lazily creates and caches one FontRenderer per Font and passes it
 * the text with the current depth. EndDraw calls Flush on every renderer, binds the background
 * texture and blending states, and renders every renderer once per shader pass. It then restores
 * the device states and calls Clear on every renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;
using Font = System.Drawing.Font;
using Matrix = SlimDX.Matrix;
using Blend = SlimDX.Direct3D9.Blend;

namespace QUAREVIA.Framework.UI.DirectX
{
    internal sealed class TextRenderer : IDisposable
    {
        /// <summary>
        /// The smoothing snapshot is taken before the shaders are built, because the shader set
        /// depends on it.
        /// </summary>
        public TextRenderer(DeviceContext deviceContext)
        {
            _deviceContext = deviceContext;

            _fontMap = new Dictionary<Font, FontRenderer>();
            _textShadersList = new List<Pair<ColorWriteEnable, PixelShader>>();

            // The contrast field is not read here and starts at 0, so the first BeginDraw compares
            // the system contrast against 0.
            _isFontSmoothingEnabled = SystemInformation.IsFontSmoothingEnabled;
            _currentFontSmoothingType = SystemInformation.FontSmoothingType;

            // Created once and kept for the renderer's lifetime; setTextRenderingStates binds it
            // each EndDraw and Dispose releases it.
            _colorTextureVertexDeclaration = TextInfoBuffer.CreateVertexDeclaration(_deviceContext);

            initializeTextPixelShaders();
        }

        /// <summary>
        /// Read when DrawString is called, so set it before drawing the text it should apply to.
        /// </summary>
        public float CurrentDepth { get; set; }

        public void BeginDraw()
        {
            // Any change in smoothing affects both the shader set and the font quality passed to
            // new FontInfoProvider instances, so both are rebuilt.
            if (!updateTextSmoothingState())
                return;

            // initializeTextPixelShaders appends to the list, so the old shaders must be released
            // and cleared first or every pass would be doubled.
            releaseTextShaders();
            releaseFontRenderers();
            initializeTextPixelShaders();
        }

        /// <summary>
        /// backgroundTexture must be non-null, since setupBackgroundTexture reads its level 0
        /// description.
        /// </summary>
        public void EndDraw(Texture backgroundTexture)
        {
            // Flush runs before any state is set, so each renderer has finished its work before
            // the first shader pass.
            flushTextBuffers();
            setupBackgroundTexture(backgroundTexture);
            setTextRenderingStates();

            renderTextBuffers();

            // Puts back the full color mask and removes the shaders, so drawing after text is not
            // limited by the last pass's mask or shader.
            _deviceContext.Device.SetRenderState(RenderState.ColorWriteEnable, (int) ColorWriteEnable.All);
            _deviceContext.Device.PixelShader = null;
            _deviceContext.Device.VertexShader = null;

            // Only the per-frame state is cleared; the cached renderers and their loaded resources
            // stay for later frames.
            clearTextBuffers();
        }

        public void DrawString(string text, Rectangle rectangle, Color color, Font gdiFont, StringFormat stringFormat)
        {
            // A null font or format throws even when the text is empty, because the checks come
            // first.
            QUAREVIAUtils.VerifyArgumentNotNull(gdiFont, "gdiFont");
            QUAREVIAUtils.VerifyArgumentNotNull(stringFormat, "stringFormat");

            // Null or empty text returns before a font renderer is created, so it never adds a
            // cache entry.
            if (string.IsNullOrEmpty(text))
                return;

            getOrCreateFontRenderer(gdiFont).DrawString(text, rectangle, color, stringFormat, CurrentDepth);
        }

        /// <summary>
        /// Takes the font before the text, unlike ISimple2DRenderer.MeasureString, and returns
        /// Size.Empty for null or empty text.
        /// </summary>
        public Size MeasureString(Font gdiFont, string text, StringFormat format)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(gdiFont, "gdiFont");
            QUAREVIAUtils.VerifyArgumentNotNull(format, "format");

            if (string.IsNullOrEmpty(text))
                return Size.Empty;

            return getOrCreateFontRenderer(gdiFont).MeasureString(text, format);
        }

        public void Dispose()
        {
            // Font renderers are disposed before the shaders, and the vertex declaration is
            // disposed last.
            releaseFontRenderers();
            releaseTextShaders();

            DisposeUtility.Dispose(ref _colorTextureVertexDeclaration);
        }

        /// <summary>
        /// Each pair holds a color write mask and a shader created on the device; EndDraw renders
        /// all fonts once for each pair.
        /// </summary>
        private void initializeTextPixelShaders()
        {
            IList<Pair<ColorWriteEnable, byte[]>> pixelShaderInfoList =
                    TextShaderUtility.GetPixelShaders(_isFontSmoothingEnabled, _currentFontSmoothingType).ToList();
            foreach (Pair<ColorWriteEnable, byte[]> shader in pixelShaderInfoList)
                _textShadersList.Add(
                        new Pair<ColorWriteEnable, PixelShader>(
                                shader.First,
                                ShaderCompileUtility.CreatePixelShader(_deviceContext.Device, shader.Second)));
        }

        private FontRenderer getOrCreateFontRenderer(Font gdiFont)
        {
            FontRenderer result;
            // The cache is keyed by the Font's own equality. LoadResources runs before Add, so a
            // renderer whose load throws is never cached.
            if (!_fontMap.TryGetValue(gdiFont, out result))
            {
                FontInfoProvider fontInfoProvider = new FontInfoProvider(
                        gdiFont,
                        TextShaderUtility.GetFontQuality(_isFontSmoothingEnabled, _currentFontSmoothingType));
                FontTextureProvider fontTextureProvider = new FontTextureProvider(fontInfoProvider);

                result = new FontRenderer(fontInfoProvider, fontTextureProvider);

                result.LoadResources(_deviceContext);
                _fontMap.Add(gdiFont, result);
            }

            return result;
        }

        private void releaseFontRenderers()
        {
            foreach (FontRenderer renderer in _fontMap.Values)
                renderer.Dispose();

            _fontMap.Clear();
        }

        private void releaseTextShaders()
        {
            foreach (Pair<ColorWriteEnable, PixelShader> shader in _textShadersList)
                shader.Second.Dispose();

            _textShadersList.Clear();
        }

        /// <summary>
        /// Always stores the fresh values and returns true if any of the three settings differs
        /// from the stored ones.
        /// </summary>
        private bool updateTextSmoothingState()
        {
            bool oldIsFontSmoothingEnabled = _isFontSmoothingEnabled;
            int oldCurrentFontSmoothingType = _currentFontSmoothingType;
            int oldCurrentFontSmoothingContrast = _currentFontSmoothingContrast;

            _isFontSmoothingEnabled = SystemInformation.IsFontSmoothingEnabled;
            _currentFontSmoothingType = SystemInformation.FontSmoothingType;
            _currentFontSmoothingContrast = SystemInformation.FontSmoothingContrast;

            return _isFontSmoothingEnabled != oldIsFontSmoothingEnabled ||
                   _currentFontSmoothingType != oldCurrentFontSmoothingType ||
                   _currentFontSmoothingContrast != oldCurrentFontSmoothingContrast;
        }

        private void clearTextBuffers()
        {
            foreach (FontRenderer fontRenderer in _fontMap.Values)
                fontRenderer.Clear();
        }

        /// <summary>
        /// Each shader pass sets its mask and then renders every font, so 3 shaders and 2 fonts
        /// give 6 Render calls.
        /// </summary>
        private void renderTextBuffers()
        {
            foreach (Pair<ColorWriteEnable, PixelShader> shader in _textShadersList)
            {
                _deviceContext.Device.PixelShader = shader.Second;
                _deviceContext.Device.SetRenderState(RenderState.ColorWriteEnable, (int) shader.First);

                foreach (FontRenderer fontRenderer in _fontMap.Values)
                    fontRenderer.Render(_deviceContext);
            }
        }

        /// <summary>
        /// The texture matrix scales pixel positions to texture space. On an 800x600 texture, pixel
        /// (400, 300) maps to (0.5, 0.5), and Count2 transforms only those two coordinates.
        /// </summary>
        private void setupBackgroundTexture(Texture backgroundTexture)
        {
            _deviceContext.Device.SetTexture(2, backgroundTexture);
            SurfaceDescription textureSurfaceDescription = backgroundTexture.GetLevelDescription(0);
            Matrix textureMatrix = new Matrix
            {
                M11 = 1f / textureSurfaceDescription.Width,
                M22 = 1f / textureSurfaceDescription.Height
            };

            _deviceContext.Device.SetTransform(TransformState.Texture1, textureMatrix);
            _deviceContext.Device.SetTextureStageState(1, TextureStage.TextureTransformFlags,
                (int) TextureTransform.Count2);
        }

        /// <summary>
        /// Standard alpha blending: each pixel becomes source times alpha plus destination times
        /// one minus alpha.
        /// </summary>
        private void setTextRenderingStates()
        {
            _deviceContext.Device.VertexDeclaration = _colorTextureVertexDeclaration;

            _deviceContext.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
            _deviceContext.Device.SetRenderState(RenderState.SourceBlend, (int) Blend.SourceAlpha);
            _deviceContext.Device.SetRenderState(RenderState.DestinationBlend, (int) Blend.InverseSourceAlpha);
        }

        private void flushTextBuffers()
        {
            foreach (FontRenderer fontRenderer in _fontMap.Values)
                fontRenderer.Flush();
        }

        private readonly DeviceContext _deviceContext;

        private readonly Dictionary<Font, FontRenderer> _fontMap;
        private readonly List<Pair<ColorWriteEnable, PixelShader>> _textShadersList;
        private VertexDeclaration _colorTextureVertexDeclaration;
        private int _currentFontSmoothingType;
        private int _currentFontSmoothingContrast;
        private bool _isFontSmoothingEnabled;
    }
}
