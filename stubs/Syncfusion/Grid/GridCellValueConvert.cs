// Stand-in for Syncfusion.Windows.Forms.Grid.GridCellValueConvert (Syncfusion.Grid.Windows): turns
// cell values into the text a cell shows.

using System;
using System.Globalization;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Cell value conversions.
    /// </summary>
    public static class GridCellValueConvert
    {
        /// <summary>
        /// <paramref name="value"/>, converted to <paramref name="valueType"/> when it can be, as text in
        /// <paramref name="format"/>; numbers take <paramref name="numberFormat"/> when given, else
        /// <paramref name="culture"/>. Null and DBNull give "".
        /// </summary>
        public static string FormatValue(object value, Type valueType, string format, CultureInfo culture, NumberFormatInfo numberFormat)
        {
            if (value == null || value is DBNull)
                return string.Empty;
            culture = culture ?? CultureInfo.CurrentCulture;
            if (valueType != null && !valueType.IsInstanceOfType(value) && value is IConvertible && typeof(IConvertible).IsAssignableFrom(valueType))
            {
                try
                {
                    value = Convert.ChangeType(value, valueType, culture);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }
            IFormatProvider provider = numberFormat != null && !(value is DateTime) ? numberFormat : culture;
            var formattable = value as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(format))
                return formattable.ToString(format, provider);
            return Convert.ToString(value, provider);
        }
    }
}
