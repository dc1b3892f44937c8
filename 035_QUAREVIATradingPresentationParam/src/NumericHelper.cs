/*
 * Parses, formats and validates numbers in text using one private, read-only copy of the invariant
 * culture's number format, whose decimal digit count is set at construction. The parse methods and
 * the four validators share that format. Each validator is built on first access and then reused.
 */
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using System;
using System.Globalization;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    public sealed class NumericHelper
    {
        internal const int GENERIC_NUMBER_DECIMAL_DIGITS = 1;
        /// <summary>
        /// Both composite styles below add leading and trailing whitespace, so " 42 " parses as 42.
        /// </summary>
        private const NumberStyles GENERIC_NUMBER_STYLES = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
        private const NumberStyles INTEGER_NUMBER_STYLES = NumberStyles.Integer | GENERIC_NUMBER_STYLES;
        private const NumberStyles DOUBLE_NUMBER_STYLES = NumberStyles.Float | GENERIC_NUMBER_STYLES;

        private readonly NumberFormatInfo _formatInfo;
        private ITextValidator _uDoubleValidator;
        private ITextValidator _intValidator;
        private ITextValidator _uIntValidator;
        private ITextValidator _doubleValidator;

        public NumericHelper() : this(GENERIC_NUMBER_DECIMAL_DIGITS)
        {
        }

        public NumericHelper(int decimalDigits)
        {
            // InvariantInfo is read-only, so it is cloned before the digit count is set, then
            // wrapped read-only again so no caller can alter the shared format.
            _formatInfo = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
            _formatInfo.NumberDecimalDigits = decimalDigits;

            _formatInfo = NumberFormatInfo.ReadOnly(_formatInfo);
        }

        public string Format<T>(T value) where T : IFormattable
        {
            // Writes up to fifteen fractional digits and drops trailing zeros, so 2.50 gives "2.5"
            // and 3.0 gives "3"; the invariant format supplies the dot as separator.
            return value.ToString("0.###############", _formatInfo);
        }

        public bool TryParse(string text, out double result)
        {
            return double.TryParse(text, DOUBLE_NUMBER_STYLES, _formatInfo, out result);
        }

        public bool TryParse(string text, out uint result)
        {
            return uint.TryParse(text, INTEGER_NUMBER_STYLES, _formatInfo, out result);
        }

        public bool TryParse(string text, out int result)
        {
            return int.TryParse(text, INTEGER_NUMBER_STYLES, _formatInfo, out result);
        }

        /// <summary>
        /// The signed and unsigned validators differ only in the first factory argument.
        /// </summary>
        public ITextValidator IntValidator
        {
            get
            {
                return _intValidator ?? (_intValidator = TextValidatorFactory.GetTextValidatorNumeric(true, true, _formatInfo));
            }
        }

        public ITextValidator UIntValidator
        {
            get
            {
                return _uIntValidator ?? (_uIntValidator = TextValidatorFactory.GetTextValidatorNumeric(false, true, _formatInfo));
            }
        }

        public ITextValidator DoubleValidator
        {
            get
            {
                return _doubleValidator ?? (_doubleValidator = TextValidatorFactory.GetTextValidatorDouble(true, true, false, _formatInfo));
            }
        }

        public ITextValidator UDoubleValidator
        {
            get
            {
                return _uDoubleValidator ?? (_uDoubleValidator = TextValidatorFactory.GetTextValidatorDouble(false, true, false, _formatInfo));
            }
        }
    }
}
