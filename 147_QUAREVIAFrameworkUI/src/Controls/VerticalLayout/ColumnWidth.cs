using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// Width of a grid column: a value and the unit it is measured in. A width given without a unit
    /// is in <see cref="ColumnWidthUnit.Em"/>, so "17" is seventeen em of the grid font.
    /// </summary>
    public sealed class ColumnWidth
    {
        private const float POINTS_PER_INCH = 72f;
        private const float PIXELS_PER_INCH = 96f;

        private readonly float _value;
        private readonly ColumnWidthUnit _unit;

        /// <summary>Creates a width in em of the grid font.</summary>
        public ColumnWidth(float value)
            : this(value, ColumnWidthUnit.Em)
        {
        }

        /// <summary>Creates a width in the given unit.</summary>
        public ColumnWidth(float value, ColumnWidthUnit unit)
        {
            if (value < 0 || float.IsNaN(value) || float.IsInfinity(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value), value, "Column width must be a finite non-negative number.");
            }
            _value = value;
            _unit = unit;
        }

        /// <summary>The width in its own unit.</summary>
        public float Value
        {
            get { return _value; }
        }

        /// <summary>Converts the width to pixels for a grid painted with <paramref name="font"/>.</summary>
        internal int ToPixels(Font font)
        {
            float pixels;
            switch (_unit)
            {
                case ColumnWidthUnit.Pixel:
                    pixels = _value;
                    break;
                case ColumnWidthUnit.FontHeight:
                    pixels = _value * font.Height;
                    break;
                case ColumnWidthUnit.RelativeToSystemFontSize:
                    pixels = _value * emPixels(SystemFonts.DefaultFont ?? Control.DefaultFont);
                    break;
                default:
                    pixels = _value * emPixels(font);
                    break;
            }
            return (int)Math.Round(pixels);
        }

        private static float emPixels(Font font)
        {
            return font.SizeInPoints * PIXELS_PER_INCH / POINTS_PER_INCH;
        }
    }
}
