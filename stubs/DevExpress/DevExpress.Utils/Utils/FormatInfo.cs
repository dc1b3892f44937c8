// Stands in for the DevExpress library: how a column formats its values for display.
using System;
using System.Globalization;

namespace DevExpress.Utils
{
    /// <summary>A format string and the kind of formatting it does.</summary>
    public class FormatInfo
    {
        /// <summary>The format string; with <see cref="FormatType.Custom"/> a composite format such as "[{0}]".</summary>
        public string FormatString { get; set; } = string.Empty;

        /// <summary>The kind of formatting.</summary>
        public FormatType FormatType { get; set; }

        /// <summary>The display text of a value.</summary>
        internal string GetDisplayText(object value)
        {
            if (value == null || value is DBNull)
                return string.Empty;
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString))
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (FormatString.Contains("{"))
                return string.Format(CultureInfo.CurrentCulture, FormatString, value);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(FormatString, CultureInfo.CurrentCulture) : value.ToString();
        }
    }
}
