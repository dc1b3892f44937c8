/*
 * Formats scale values as percentages, with a fixed number of decimal places and a trailing "%"
 * unit. The number format is built once in the constructor and reused by every call to Format.
 */
using System;
using System.Globalization;

namespace QUAREVIA.Market.UI.Widget.CurveBase.DataRepresentations
{
    using Com = QUAREVIA.Market.UI.Widget.CurveBase.Com;
    using Man = QUAREVIA.Market.UI.Widget.CurveBase.Manager;

    /// <summary>
    /// Scale descriptors for percent measurement unit.
    /// </summary>
    public class PercentScaleDescriptor : QUAREVIA.Framework.UI.Charting.DataRepresentations.GenericScaleDescriptor
    {
        private readonly NumberFormatInfo _format;

        public PercentScaleDescriptor(int decimalDigits)
            : base("%")
        {
            // Passing false ignores user overrides of the en-US culture, so the decimal point is
            // "." and the group separator is "," whatever the machine's settings are.
            _format = new CultureInfo("en-US", false).NumberFormat;
            _format.NumberDecimalDigits = decimalDigits;
        }

        public override String Format(Double value)
        {
            // The "N" format adds group separators and uses NumberDecimalDigits; with
            // decimalDigits 2, the value 1234.5 gives "1,234.50%".
            return value.ToString("N", _format) + this.MeasurementUnit;
        }
    }
}
