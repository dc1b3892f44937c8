/*
 * Checks validators built by TextValidatorFactory on the invariant number format. IsValid accepts
 * partial input that can still become a valid number and refuses input that cannot. Normalize
 * rewrites parsable input in the field's format and only trims input it cannot parse.
 */
using System.Globalization;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;

namespace FrameworkUI.Tests.Controls
{
    /// <summary>
    /// Number entry fields refuse edits that cannot lead to a valid number of their kind, and
    /// normalize what was typed to the field's format.
    /// </summary>
    [TestFixture]
    public class TextValidatorTests
    {
        /// <summary>
        /// The invariant format uses "." as decimal separator and two decimal digits, which the
        /// limits and normalized values below depend on.
        /// </summary>
        private static readonly NumberFormatInfo Format = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// The empty text and a lone "-" are accepted because typing can still complete them into a
        /// number.
        /// </summary>
        [TestCase("", true)]
        [TestCase("-", true)]
        [TestCase("-12", true)]
        [TestCase("12.5", false)]
        [TestCase("1-2", false)]
        [TestCase("abc", false)]
        public void SignedIntegers(string text, bool valid)
        {
            ITextValidator validator = TextValidatorFactory.GetTextValidatorNumeric(true, true, Format);

            Assert.AreEqual(valid, validator.IsValid(text));
        }

        [Test]
        public void NumericDecimalsAreLimitedToTheFormatsDigits()
        {
            ITextValidator validator = TextValidatorFactory.GetTextValidatorNumeric(false, false, Format);

            Assert.IsTrue(validator.IsValid("1.25"));
            Assert.IsFalse(validator.IsValid("1.255"), "invariant format has two decimal digits");
            Assert.IsFalse(validator.IsValid("-1"));
            // Trimmed and padded to the format's two decimal digits.
            Assert.AreEqual("3.10", validator.Normalize(" 3.1 "));
        }

        [Test]
        public void DoublesMayHaveAnExponentAndAnyNumberOfDecimals()
        {
            ITextValidator validator = TextValidatorFactory.GetTextValidatorDouble(true, true, true, Format);

            // Accepted even though the exponent is unfinished, because more typing can complete
            // it.
            Assert.IsTrue(validator.IsValid("-1.2345e-"));
            Assert.IsTrue(validator.IsValid("6.02E23"));
            Assert.IsFalse(validator.IsValid("1e2e3"));
            // 1.25 × 10⁻¹ is written out as 0.125, without an exponent.
            Assert.AreEqual("0.125", validator.Normalize("1.25e-1"));
        }

        [Test]
        public void IntegersAreNormalizedWithoutDecimals()
        {
            ITextValidator validator = TextValidatorFactory.GetTextValidatorDouble(false, false, false, Format);

            Assert.IsFalse(validator.IsValid("1.5"));
            // The leading zero is dropped. Text that cannot be parsed is only trimmed.
            Assert.AreEqual("42", validator.Normalize("042"));
            Assert.AreEqual("not a number", validator.Normalize(" not a number "));
        }
    }
}
