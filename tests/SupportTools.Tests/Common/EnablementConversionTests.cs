/*
 * Tests check enablement conversion in both directions. Text must have exactly three digits on
 * each side of the hyphen, each side in 0..255, and converting back must reproduce the zero-padded
 * text. Try methods report failure with false, and a null text for numbers. The plain methods
 * throw InvalidOperationException for the same input.
 */
namespace SupportTools.Tests.Common
{
    using System;

    using NUnit.Framework;

    using QUAREVIA.ICSupportTools.Common;

    /// <summary>
    /// Enablements as the support tools show and read them: "nnn-nnn" (each part 0..255) for the
    /// number nnn * 1000 + nnn, with the special numbers -3 (empty) and -1 ("Can't View!").
    /// </summary>
    [TestFixture]
    public class EnablementConversionTests
    {
        /// <summary>
        /// "012-034" gives 12 × 1000 + 34 = 12034. Converting back restores the leading zeros.
        /// </summary>
        [TestCase("012-034", 12034)]
        [TestCase("000-000", 0)]
        [TestCase("255-255", 255255)]
        public void TextIsConvertedToNumberAndBack(string text, int number)
        {
            int converted;
            Assert.IsTrue(ICUtil.TryConvertEnablementToNumber(text, out converted));
            Assert.AreEqual(number, converted);
            Assert.AreEqual(text, ICUtil.ConvertEnablementToString(number));
        }

        /// <summary>
        /// The rejected texts have a part of 256, a two-digit part, a trailing space or a wrong
        /// separator.
        /// </summary>
        [TestCase("256-000")]
        [TestCase("012-256")]
        [TestCase("12-034")]
        [TestCase("012-034 ")]
        [TestCase("012:034")]
        public void MalformedOrOutOfRangeTextIsRejected(string text)
        {
            int converted;
            Assert.IsFalse(ICUtil.TryConvertEnablementToNumber(text, out converted));
            Assert.Throws<InvalidOperationException>(() => ICUtil.ConvertEnablementToNumber(text));
        }

        [Test]
        public void SpecialNumbersHaveTheirOwnText()
        {
            Assert.AreEqual(string.Empty, ICUtil.ConvertEnablementToString(-3));
            Assert.AreEqual("Can't View!", ICUtil.ConvertEnablementToString(-1));
        }

        /// <summary>
        /// -2 is not a special number. 12300 has a low part of 300, and 256000 has a high part of
        /// 256. Both parts are outside 0..255.
        /// </summary>
        [TestCase(-2)]
        [TestCase(12300)]
        [TestCase(256000)]
        public void NumbersOutsideTheFormatAreRejected(int number)
        {
            string text;
            Assert.IsFalse(ICUtil.TryConvertEnablementToString(number, out text));
            Assert.IsNull(text);
            Assert.Throws<InvalidOperationException>(() => ICUtil.ConvertEnablementToString(number));
        }
    }
}
