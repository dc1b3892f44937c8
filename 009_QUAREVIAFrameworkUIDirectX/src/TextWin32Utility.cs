using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// The GDI calls (gdi32 and user32) that measure fonts and draw glyph images into the device
    /// contexts of textures, with the structures they fill.
    /// </summary>
    internal static class TextWin32Utility
    {
        private const string GDI32_DLL = "gdi32.dll";
        private const string USER32_DLL = "user32.dll";

        /// <summary>ExtTextOut option: the text is clipped to the rectangle.</summary>
        private const uint ETO_CLIPPED = 0x0004;

        #region Types

        /// <summary>
        /// The lfQuality values of a LOGFONT: how glyphs are antialiased.
        /// </summary>
        public enum FontQuality : byte
        {
            NONANTIALIASED_QUALITY = 3,
            CLEARTYPE_QUALITY = 5
        }

        /// <summary>
        /// Whether text cells are filled with the background colour (SetBkMode).
        /// </summary>
        public enum BackgroundMode
        {
            Transparent = 1,
            Opaque = 2
        }

        /// <summary>
        /// Widths of a character: A is the space before the ink, B the ink, C the space after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ABC
        {
            public int abcA;
            public int abcB;
            public int abcC;
        }

        /// <summary>
        /// Metrics of the font selected into a device context.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TEXTMETRIC
        {
            public int tmHeight;
            public int tmAscent;
            public int tmDescent;
            public int tmInternalLeading;
            public int tmExternalLeading;
            public int tmAveCharWidth;
            public int tmMaxCharWidth;
            public int tmWeight;
            public int tmOverhang;
            public int tmDigitizedAspectX;
            public int tmDigitizedAspectY;
            public char tmFirstChar;
            public char tmLastChar;
            public char tmDefaultChar;
            public char tmBreakChar;
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        }

        /// <summary>
        /// Metrics of a TrueType font selected into a device context; the name offsets at its end
        /// point into the buffer GetOutlineTextMetrics filled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OUTLINETEXTMETRIC
        {
            public uint otmSize;
            public TEXTMETRIC otmTextMetrics;
            public byte otmFiller;
            public byte otmPanoseFamilyType;
            public byte otmPanoseSerifStyle;
            public byte otmPanoseWeight;
            public byte otmPanoseProportion;
            public byte otmPanoseContrast;
            public byte otmPanoseStrokeVariation;
            public byte otmPanoseArmStyle;
            public byte otmPanoseLetterform;
            public byte otmPanoseMidline;
            public byte otmPanoseXHeight;
            public uint otmfsSelection;
            public uint otmfsType;
            public int otmsCharSlopeRise;
            public int otmsCharSlopeRun;
            public int otmItalicAngle;
            public uint otmEMSquare;
            public int otmAscent;
            public int otmDescent;
            public uint otmLineGap;
            public uint otmsCapEmHeight;
            public uint otmsXHeight;
            public int otmrcFontBoxLeft;
            public int otmrcFontBoxTop;
            public int otmrcFontBoxRight;
            public int otmrcFontBoxBottom;
            public int otmMacAscent;
            public int otmMacDescent;
            public uint otmMacLineGap;
            public uint otmusMinimumPPEM;
            public int otmptSubscriptSizeX;
            public int otmptSubscriptSizeY;
            public int otmptSubscriptOffsetX;
            public int otmptSubscriptOffsetY;
            public int otmptSuperscriptSizeX;
            public int otmptSuperscriptSizeY;
            public int otmptSuperscriptOffsetX;
            public int otmptSuperscriptOffsetY;
            public uint otmsStrikeoutSize;
            public int otmsStrikeoutPosition;
            public int otmsUnderscoreSize;
            public int otmsUnderscorePosition;
            public IntPtr otmpFamilyName;
            public IntPtr otmpFaceName;
            public IntPtr otmpStyleName;
            public IntPtr otmpFullName;
        }

        /// <summary>
        /// A logical font, as <see cref="Font.ToLogFont(object)"/> fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public RECT(Rectangle rectangle)
            {
                left = rectangle.Left;
                top = rectangle.Top;
                right = rectangle.Right;
                bottom = rectangle.Bottom;
            }
        }

        #endregion

        #region Font metrics

        /// <summary>
        /// Creates a GDI font; delete it with <see cref="DeleteObject"/>.
        /// </summary>
        [DllImport(GDI32_DLL, EntryPoint = "CreateFontW", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateFont(int height, int width, int escapement, int orientation, int weight,
            uint italic, uint underline, uint strikeOut, uint charSet, uint outPrecision, uint clipPrecision,
            uint quality, uint pitchAndFamily, string faceName);

        /// <summary>
        /// The metrics of the font selected into <paramref name="hdc"/>.
        /// </summary>
        public static TEXTMETRIC GetTextMetrics(IntPtr hdc)
        {
            TEXTMETRIC textMetric;
            GetTextMetricsW(hdc, out textMetric);
            return textMetric;
        }

        /// <summary>
        /// The outline metrics of the TrueType font selected into <paramref name="hdc"/>; all zero
        /// for a font that has none.
        /// </summary>
        public static OUTLINETEXTMETRIC GetOutlineTextMetrics(IntPtr hdc)
        {
            // The first call gives the size of the structure together with the strings after it.
            uint size = GetOutlineTextMetricsW(hdc, 0, IntPtr.Zero);
            if (size == 0)
            {
                return new OUTLINETEXTMETRIC();
            }

            IntPtr buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                GetOutlineTextMetricsW(hdc, size, buffer);
                return (OUTLINETEXTMETRIC)Marshal.PtrToStructure(buffer, typeof(OUTLINETEXTMETRIC));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The A, B and C widths of the characters from <paramref name="firstChar"/> to
        /// <paramref name="lastChar"/>, one per element of <paramref name="abc"/>.
        /// </summary>
        [DllImport(GDI32_DLL, EntryPoint = "GetCharABCWidthsW")]
        public static extern bool GetCharABCWidths(IntPtr hdc, uint firstChar, uint lastChar, [Out] ABC[] abc);

        [DllImport(GDI32_DLL, CharSet = CharSet.Unicode)]
        private static extern bool GetTextMetricsW(IntPtr hdc, out TEXTMETRIC textMetric);

        [DllImport(GDI32_DLL)]
        private static extern uint GetOutlineTextMetricsW(IntPtr hdc, uint size, IntPtr outlineTextMetric);

        #endregion

        #region Drawing

        [DllImport(GDI32_DLL)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject);

        [DllImport(GDI32_DLL)]
        public static extern bool DeleteObject(IntPtr gdiObject);

        /// <summary>
        /// Sets the colour that fills text cells and gaps in opaque mode.
        /// </summary>
        public static void SetBkColor(IntPtr hdc, Color color)
        {
            SetBkColor(hdc, toColorRef(color));
        }

        public static void SetTextColor(IntPtr hdc, Color color)
        {
            SetTextColor(hdc, toColorRef(color));
        }

        public static void SetBackgroundMode(IntPtr hdc, BackgroundMode mode)
        {
            SetBkMode(hdc, (int)mode);
        }

        /// <summary>
        /// Creates a brush of one colour; delete it with <see cref="DeleteObject"/>.
        /// </summary>
        public static IntPtr CreateSolidBrush(Color color)
        {
            return CreateSolidBrush(toColorRef(color));
        }

        public static void FillRect(IntPtr hdc, Rectangle rectangle, IntPtr brush)
        {
            RECT rect = new RECT(rectangle);
            FillRect(hdc, ref rect, brush);
        }

        /// <summary>
        /// Draws <paramref name="text"/> with its cell's top-left at (<paramref name="x"/>,
        /// <paramref name="y"/>), cut to <paramref name="rectangle"/> when
        /// <paramref name="isClipped"/>. <paramref name="spacings"/> gives the advance after each
        /// character in turn; an empty array keeps the font's own advances, and characters past
        /// its end advance by 0.
        /// </summary>
        public static void DrawText(IntPtr hdc, int x, int y, bool isClipped, Rectangle rectangle, string text, int[] spacings)
        {
            RECT rect = new RECT(rectangle);
            int[] advances = null;
            if (spacings.Length > 0)
            {
                // ExtTextOut reads one advance for every character.
                advances = new int[text.Length];
                Array.Copy(spacings, advances, Math.Min(spacings.Length, text.Length));
            }

            ExtTextOutW(hdc, x, y, isClipped ? ETO_CLIPPED : 0, ref rect, text, (uint)text.Length, advances);
        }

        [DllImport(GDI32_DLL, EntryPoint = "SetBkColor")]
        private static extern uint SetBkColor(IntPtr hdc, uint colorRef);

        [DllImport(GDI32_DLL, EntryPoint = "SetTextColor")]
        private static extern uint SetTextColor(IntPtr hdc, uint colorRef);

        [DllImport(GDI32_DLL)]
        private static extern int SetBkMode(IntPtr hdc, int mode);

        [DllImport(GDI32_DLL, EntryPoint = "CreateSolidBrush")]
        private static extern IntPtr CreateSolidBrush(uint colorRef);

        [DllImport(USER32_DLL, EntryPoint = "FillRect")]
        private static extern int FillRect(IntPtr hdc, ref RECT rect, IntPtr brush);

        [DllImport(GDI32_DLL, CharSet = CharSet.Unicode)]
        private static extern bool ExtTextOutW(IntPtr hdc, int x, int y, uint options, ref RECT rect, string text,
            uint count, int[] dx);

        /// <summary>
        /// A COLORREF is 0x00BBGGRR.
        /// </summary>
        private static uint toColorRef(Color color)
        {
            return (uint)(color.R | (color.G << 8) | (color.B << 16));
        }

        #endregion
    }
}
