using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.RatioEditBox;

namespace FrameworkUI.Tests.Controls
{
    /// <summary>
    /// The trade ratio typed in the spread matrix toolbar: exactly one positive number per leg,
    /// separated by colons; anything else is refused and the last applied ratio stays.
    /// </summary>
    [TestFixture]
    public class RatioEditBoxTests
    {
        [Test]
        public void ParsesOnePositiveNumberPerValue()
        {
            double[] ratio;

            Assert.IsTrue(RatioEditBox.TryParseRatio(" 2 : 3 ", 2, out ratio));
            CollectionAssert.AreEqual(new[] { 2.0, 3.0 }, ratio);
        }

        [TestCase("2:3:4")]
        [TestCase("2")]
        [TestCase("2:0")]
        [TestCase("2:-1")]
        [TestCase("2:x")]
        [TestCase("")]
        [TestCase(null)]
        public void RefusesWrongCountsAndNonPositiveValues(string text)
        {
            double[] ratio;

            Assert.IsFalse(RatioEditBox.TryParseRatio(text, 2, out ratio));
            Assert.IsNull(ratio);
        }
    }
}
