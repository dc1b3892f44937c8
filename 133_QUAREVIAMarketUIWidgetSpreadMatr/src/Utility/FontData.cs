/*
 * An immutable description of a font, checked on construction, that compares by value and from
 * which Font objects can be built. CreateFont returns a new Font on each call, which the caller
 * owns and must dispose.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
    public class FontData
    {
        public readonly string Family;
        public readonly float Size;
        public readonly GraphicsUnit GraphicsUnit;
        public readonly FontStyle Style;

        public FontData(string family, float size, FontStyle style, GraphicsUnit unit)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(family, "family");
            QUAREVIAUtils.VerifyArgument(size >= 0, "Incorrect font size");
            Family = family;
            Size = size;
            Style = style;
            GraphicsUnit = unit;
        }

        [SuppressMessage("Microsoft.Security","CA2103:ReviewImperativeSecurity")]
        public Font CreateFont()
        {
            return new Font(Family, Size, Style, GraphicsUnit);
        }

        public override int GetHashCode()
        {
            throw new NotImplementedException("GetHashCode is not implemented!");
        }

        public override bool Equals(object obj)
        {
            var that = obj as FontData;
            if (that == null)
                return false;
            // Since float.Epsilon is the smallest positive float, diff is below it only when it is
            // zero, so sizes must match exactly. The family comparison is case-sensitive.
            float diff = Math.Abs(Size - that.Size);
            const float sizeEpsilon = float.Epsilon;
            return String.Compare(Family, that.Family)== 0 
                && diff < sizeEpsilon
                && GraphicsUnit == that.GraphicsUnit 
                && Style == that.Style;
        }

        /// <summary>
        /// Compares its two arguments and ignores this instance. Two nulls count as equal; one null
        /// counts as unequal.
        /// </summary>
        public bool Equals(FontData x, FontData y)
        {
            if (x != null)
                return x.Equals(y);
            if (y != null)
                return false;
            // both objects are null meaning that they are equal
            return true;
        }
    }
}
