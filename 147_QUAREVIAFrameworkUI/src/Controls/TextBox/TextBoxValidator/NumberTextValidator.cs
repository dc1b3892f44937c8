using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator
{
    /// <summary>
    /// Accepts numbers as they are typed: an optional minus sign, digits, optionally a decimal
    /// separator with a limited number of decimals, optionally an exponent. The signs and the
    /// separator are those of the format provider. Normalizing formats a parsable text with the
    /// provider's decimals.
    /// </summary>
    internal sealed class NumberTextValidator : ITextValidator
    {
        private readonly Regex _pattern;
        private readonly NumberFormatInfo _formatInfo;
        private readonly bool _allowDecimals;
        private readonly bool _limitDecimals;

        /// <summary>
        /// Creates the validator.
        /// </summary>
        /// <param name="allowNegative">Whether a minus sign is accepted.</param>
        /// <param name="allowDecimals">Whether a decimal separator is accepted.</param>
        /// <param name="limitDecimals">Whether the decimals are limited to the provider's NumberDecimalDigits.</param>
        /// <param name="allowExponent">Whether an exponent (e.g. 1.5e-3) is accepted.</param>
        /// <param name="formatInfo">Signs, separator and decimals.</param>
        internal NumberTextValidator(bool allowNegative, bool allowDecimals, bool limitDecimals, bool allowExponent, NumberFormatInfo formatInfo)
        {
            _formatInfo = formatInfo ?? NumberFormatInfo.CurrentInfo;
            _allowDecimals = allowDecimals;
            _limitDecimals = limitDecimals;

            var pattern = new StringBuilder("^");
            if (allowNegative)
            {
                pattern.Append("(").Append(Regex.Escape(_formatInfo.NegativeSign)).Append(")?");
            }
            pattern.Append(@"\d*");
            if (allowDecimals)
            {
                string decimals = limitDecimals ? "{0," + _formatInfo.NumberDecimalDigits + "}" : "*";
                pattern.Append("(").Append(Regex.Escape(_formatInfo.NumberDecimalSeparator)).Append(@"\d").Append(decimals).Append(")?");
            }
            if (allowExponent)
            {
                pattern.Append("([eE](").Append(Regex.Escape(_formatInfo.PositiveSign)).Append("|")
                       .Append(Regex.Escape(_formatInfo.NegativeSign)).Append(@")?\d*)?");
            }
            pattern.Append("$");
            _pattern = new Regex(pattern.ToString(), RegexOptions.CultureInvariant);
        }

        /// <inheritdoc/>
        public bool IsValid(string text)
        {
            return _pattern.IsMatch(text ?? string.Empty);
        }

        /// <inheritdoc/>
        public string Normalize(string text)
        {
            string trimmed = (text ?? string.Empty).Trim();
            double value;
            if (!double.TryParse(trimmed, NumberStyles.Float, _formatInfo, out value))
            {
                return trimmed;
            }

            if (!_allowDecimals)
            {
                return value.ToString("0", _formatInfo);
            }
            return _limitDecimals
                ? value.ToString("F" + _formatInfo.NumberDecimalDigits, _formatInfo)
                : value.ToString("R", _formatInfo);
        }
    }
}
