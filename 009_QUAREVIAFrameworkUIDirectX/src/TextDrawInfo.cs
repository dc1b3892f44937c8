/*
 * Pairs a Direct3D font with a text format so the pair can be compared and hashed as a unit. It
 * also records extra right-side width for italic GDI fonts.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using SlimDX.Direct3D9;
using Font = System.Drawing.Font;

namespace QUAREVIA.Framework.UI.DirectX
{
    internal sealed class TextDrawInfo : IEquatable<TextDrawInfo>
    {
        /// <summary>
        /// The GDI font is only null-checked and read for italics; it is not stored.
        /// </summary>
        public TextDrawInfo(Font gdiFont, SlimDX.Direct3D9.Font font, DrawTextFormat textFormat)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(gdiFont, "gdiFont");
            Font = QUAREVIAUtils.EnsureArgumentNotNull(font, "font");
            TextFormat = textFormat;
            if (gdiFont.Italic)
            {
                // Example: an italic font with Height 20 gives 20/12 = 1.67, rounded up to 2;
                // non-italic fonts keep 0.
                RightOverhang = (int)Math.Ceiling(gdiFont.Height / 12.0f);
            }
        }

        public SlimDX.Direct3D9.Font Font { get; private set; }

        public DrawTextFormat TextFormat { get; private set; }

        public int RightOverhang { get; private set; }

        #region System.Object, System.IEquatable<TextDrawInfo> Members

        public override bool Equals(object obj)
        {
            return Equals(obj as TextDrawInfo);
        }

        public override int GetHashCode()
        {
            // Hashes the same two members that Equals compares; RightOverhang is left out of both.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, Font.GetHashCode()), TextFormat.GetHashCode());
        }

        public bool Equals(TextDrawInfo other)
        {
            if (other == null) return false;
            // This is reference equality, since the class defines no == operator.
            if (this == other) return true;
            if (Font.Equals(other.Font))
            {
                return TextFormat.Equals(other.TextFormat);
            }
            return false;
        }
        #endregion
    }
}
