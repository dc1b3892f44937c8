using System.Globalization;

namespace QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator
{
    /// <summary>
    /// Makes the validators of numeric text entry fields.
    /// </summary>
    public static class TextValidatorFactory
    {
        /// <summary>
        /// Returns a validator of fixed-point numbers: integers when <paramref name="integerOnly"/>,
        /// otherwise numbers with at most the provider's NumberDecimalDigits decimals.
        /// </summary>
        public static ITextValidator GetTextValidatorNumeric(bool allowNegative, bool integerOnly, NumberFormatInfo formatProvider)
        {
            return new NumberTextValidator(allowNegative, !integerOnly, true, false, formatProvider);
        }

        /// <summary>
        /// Returns a validator of floating-point numbers.
        /// </summary>
        /// <param name="allowNegative">Whether a minus sign is accepted.</param>
        /// <param name="allowPoint">Whether a decimal separator is accepted.</param>
        /// <param name="allowExponent">Whether an exponent is accepted.</param>
        /// <param name="formatProvider">Signs and separator.</param>
        public static ITextValidator GetTextValidatorDouble(bool allowNegative, bool allowPoint, bool allowExponent, NumberFormatInfo formatProvider)
        {
            return new NumberTextValidator(allowNegative, allowPoint, false, allowExponent, formatProvider);
        }
    }
}
