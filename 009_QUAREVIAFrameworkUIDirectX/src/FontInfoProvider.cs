namespace QUAREVIA.Framework.UI.DirectX
{
	#region Usings

	using System;
	using System.Drawing;

    using static TextWin32Utility;

	#endregion

	/// <summary>This class provides a way to create font specific information.</summary>
    internal sealed class FontInfoProvider : IDisposable
    {
        
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="FontInfoProvider" /> class.</summary>
        /// <param name="font">The WIndows font.</param>
        /// <param name="fontQuality">The quality of font rendering to use.</param>
        public FontInfoProvider(Font font, FontQuality fontQuality)
        {
            // The font must be created and selected into the HDC before metrics are read, because
            // GDI reports metrics for the selected font.
            NativeFontHandle = createGdiFont(font, fontQuality);

            initializeGraphicsContext();

            _textMetrics = GetTextMetrics(_imageBufferHdc);
            _outlineTextMetrics = GetOutlineTextMetrics(_imageBufferHdc);
            

            // Codes 32 to 255 are filled eagerly below. Other codes are measured on their first
            // request.
            _glyphInfoMap = new FastIndexMap<GlyphInfo>(FIRST_SYMBOL_CODE, LAST_SYMBOL_CODE);
            
            precacheFrequentlyUsedGlyphs();

            prepareEllipsisSymbol();
        }

        #endregion
        #region Public Properties

        /// <summary>Gets the native font.</summary>
        /// <value>The native font.</value>
        public IntPtr NativeFontHandle { get; private set; }

        /// <summary>Gets the unicode "..." character.</summary>
        public GlyphInfo EllipsisCharacter { get; private set; }

        /// <summary>Gets the height of font glyphs and spaces between its horizontal lines.</summary>
        public int GlyphHeight
        {
            get { return _textMetrics.tmHeight; }
        }

        /// <summary>
        /// Gets the distance from the top of glyph CELL to baseline.
        /// Typically, <see cref="Ascent"/> is used for calculating line spacing.
        /// </summary>
        public int Ascent
        {
            get
            {
                return _textMetrics.tmAscent;
            }
        }

        public bool IsUnderlined
        {
            get
            {
                // Any nonzero tmUnderlined counts as underlined.
                return Convert.ToBoolean(_textMetrics.tmUnderlined);
            }
        }

        /// <summary>
        /// Gets the maximum distance between underline and baseline. The underscore will be drawn 
        /// under the whole string. If this distance is less than zero, the underscore will be drawn 
        /// through the glyphs.
        /// </summary>
        public int UnderlinePosition
        {
            get
            {
                return _outlineTextMetrics.otmsUnderscorePosition;
            }
        }

        /// <summary>Thickness in pixels of the underscore character.</summary>
        public int UnderlineWidth
        {
            get
            {
                // A zero size from the font still gives a 1-pixel line, so the underline always
                // has thickness.
                if (_outlineTextMetrics.otmsUnderscoreSize != 0)
                {
                    return _outlineTextMetrics.otmsUnderscoreSize;
                }
                
                return 1;
            }
        }
        

        #endregion
        #region Public Methods

        /// <summary>Gets information about specified character.</summary>
        /// <param name="characterIndex">The character's index - do not confuse with Unicode code.</param>
        /// <returns>Information about specified character.</returns>
        public GlyphInfo GetGlyphInfo(int characterIndex)
        {
            GlyphInfo result;
            if (_glyphInfoMap.TryGetValue(characterIndex, out result))
            {
                return result;
            }

            // Codes that are missing from the map are measured once and then stored.
            result = createGlyphInfo(characterIndex);
            _glyphInfoMap[characterIndex] = result;

            return result;
        }

        /// <summary>Disposes the instance of the <see cref="FontInfoProvider" /> class.</summary>
        public void Dispose()
        {
            // GDI+ requires the HDC to be released before the Graphics object is disposed.
            _imageBufferGraphics.ReleaseHdc(_imageBufferHdc);
            _imageBufferHdc = IntPtr.Zero;

            DisposeUtility.Dispose(ref _imageBufferGraphics);
            DisposeUtility.Dispose(ref _imageGraphicsContext);

            if (NativeFontHandle != IntPtr.Zero)
            {
                DeleteObject(NativeFontHandle);
                NativeFontHandle = IntPtr.Zero;
            }
        }

        #endregion

        #region Methods

        private static IntPtr createGdiFont(Font font, FontQuality fontQuality)
        {
            LOGFONT logFont = new LOGFONT();
            font.ToLogFont(logFont);
            // A negative lfHeight asks GDI to match character height rather than cell height. The
            // cast truncates, so a 12.7 size becomes -12.
            if (font.Unit != GraphicsUnit.Point)
            {
                logFont.lfHeight = (int) (-font.Size);
            }

            // FontQuality values are used directly as the LOGFONT quality byte.
            logFont.lfQuality = (byte) fontQuality;

            return CreateFont(logFont.lfHeight, logFont.lfWidth, logFont.lfEscapement,
                                  logFont.lfOrientation, logFont.lfWeight, logFont.lfItalic, logFont.lfUnderline,
                                  logFont.lfStrikeOut, logFont.lfCharSet, logFont.lfOutPrecision,
                                  logFont.lfClipPrecision, logFont.lfQuality,
                                  logFont.lfPitchAndFamily,
                                  logFont.lfFaceName);
        }

        private void initializeGraphicsContext()
        {
            // A 1x1 bitmap is enough because the HDC is used only for measuring, never for output.
            _imageGraphicsContext = new Bitmap(1, 1);
            _imageBufferGraphics = Graphics.FromImage(_imageGraphicsContext);
            _imageBufferHdc = _imageBufferGraphics.GetHdc();

            // The selected font is the one GetTextMetrics and GetCharABCWidths measure.
            SelectObject(_imageBufferHdc, NativeFontHandle);
        }

        private void precacheFrequentlyUsedGlyphs()
        {
            for (int i = FIRST_SYMBOL_CODE; i <= LAST_SYMBOL_CODE; i++)
            {
                _glyphInfoMap[i] = createGlyphInfo(i);
            }
        }

        /// <summary>
        /// Calculates abc for "..." string.
        /// </summary>
        private void prepareEllipsisSymbol()
        {
            ABC ellipsisInABC = getAbcWidth(ELLIPSIS_SYMBOL);
            ABC ellipsisLayout = ellipsisInABC;

            // Builds one glyph that covers three dots. The outer A and C stay, and the two inner
            // gaps are added to B. Example: A=1, B=2, C=1 gives B=10 and an advance of 12, three
            // times a single dot's 4.
            ellipsisLayout.abcB = 3 * ellipsisInABC.abcB +
                                    2 * ellipsisInABC.abcA +
                                    2 * ellipsisInABC.abcC;
            EllipsisCharacter = convertToGlyphInfo(ellipsisLayout);
        }

        private ABC getAbcWidth(int charIndex)
        {
            var buffer = new ABC[1];
            GetCharABCWidths(_imageBufferHdc, (uint) charIndex, (uint) charIndex, buffer);

            return buffer[0];
        }

        private GlyphInfo createGlyphInfo(int charIndex)
        {
            var buffer = new ABC[1];

            GetCharABCWidths(_imageBufferHdc, (uint) charIndex, (uint) charIndex, buffer);
            return convertToGlyphInfo(buffer[0]);
        }

        private static GlyphInfo convertToGlyphInfo(ABC abcValue)
        {
            // The second value is the advance A+B+C. The third counts C only when positive, and
            // the fourth is A only when negative. Example: A=-2, B=10, C=3 gives 13, 11, 11 and
            // -2.
            int prefixOverhangSpace = (abcValue.abcA < 0) ? -abcValue.abcA : 0;
            int suffixOverhangSpace = (abcValue.abcC > 0) ? abcValue.abcC : 0;

            return new GlyphInfo(
                abcValue.abcB + prefixOverhangSpace + suffixOverhangSpace + abcValue.abcA,
                abcValue.abcA + abcValue.abcB + abcValue.abcC,
                abcValue.abcA + abcValue.abcB + ((abcValue.abcC > 0) ? abcValue.abcC : 0),
                (abcValue.abcA < 0) ? abcValue.abcA : 0);
        }

        #endregion

        #region Constant Fields

        /// <summary>
        /// Three of these make up the single ellipsis glyph built in prepareEllipsisSymbol.
        /// </summary>
        public const char ELLIPSIS_SYMBOL = '.';
        public const string ELLIPSIS_STRING = "...";
        public const int FIRST_SYMBOL_CODE = 32; // 32 is space
        public const int LAST_SYMBOL_CODE = 255; // 255 is 'ÿ'

        #endregion

        #region Fields

        private readonly FastIndexMap<GlyphInfo> _glyphInfoMap;

        private Graphics _imageBufferGraphics;
        private IntPtr _imageBufferHdc;
        private Image _imageGraphicsContext;
        private TEXTMETRIC _textMetrics;
        private OUTLINETEXTMETRIC _outlineTextMetrics;

        #endregion
    }
}
