/*
 * Checks how BrandingHelper.Instance, a shared singleton, combines a brand object with values from
 * an INI accessor. SetUp initializes it with a fresh brand and fake INI before each test. Tests
 * change the fake's values after Initialize and still see the change on the next property read, so
 * the properties read the accessor when they are read. Values that cannot be parsed fall back to
 * the brand's value.
 */
using System.Collections.Generic;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;

namespace FrameworkUI.Tests.Branding
{
    /// <summary>
    /// The brand's values can be overridden per installation in the [Branding] section of the
    /// client's INI file, keyed by property name; values that cannot be read keep the brand's.
    /// </summary>
    [TestFixture]
    public class BrandingHelperTests
    {
        /// <summary>
        /// Looks up by key only, so a value is found whatever section is asked for. Sections
        /// records each request for the check at 329.
        /// </summary>
        private sealed class FakeIni : IIniFileAccessor
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public readonly List<string> Sections = new List<string>();

            public string ReadString(string iniSection, string iniKey, string defaultValue)
            {
                Sections.Add(iniSection);
                string value;
                // A missing key returns the caller's default, which lets the helper fall back to
                // the brand value.
                return Values.TryGetValue(iniKey, out value) ? value : defaultValue;
            }
        }

        private OBVONIABrandInfo _brand;
        private FakeIni _ini;

        [SetUp]
        public void SetUp()
        {
            _brand = new OBVONIABrandInfo();
            _ini = new FakeIni();
            // Instance is shared, so this call replaces the brand and INI left by the previous
            // test.
            BrandingHelper.Instance.Initialize(_brand, _ini);
        }

        [Test]
        public void WithoutIniEntriesTheBrandValuesAreUsed()
        {
            Assert.IsTrue(BrandingHelper.Instance.Initialized);
            Assert.AreEqual(_brand.ProductName, BrandingHelper.Instance.ProductName);
            Assert.AreEqual(_brand.SpreadsheetTraderDomDepthDelta, BrandingHelper.Instance.SpreadsheetTraderDomDepthDelta);
            Assert.AreEqual(_brand.ShowPoweredByLogo, BrandingHelper.Instance.ShowPoweredByLogo);
        }

        [Test]
        public void IniEntriesInTheBrandingSectionOverrideTexts()
        {
            _ini.Values["ProductName"] = "Custom Trader";

            Assert.AreEqual("Custom Trader", BrandingHelper.Instance.ProductName);
            // The HashSet removes repeats, so this passes only if every read asked for the
            // Branding section, however many reads there were.
            CollectionAssert.AreEquivalent(new[] { BrandingHelper.INI_SECTION }, new HashSet<string>(_ini.Sections));
            Assert.AreEqual("Branding", BrandingHelper.INI_SECTION);
        }

        /// <summary>
        /// The cases show that digits and words are both accepted, and that the words ignore
        /// surrounding spaces and letter case.
        /// </summary>
        [TestCase("1", true)]
        [TestCase("true", true)]
        [TestCase(" TRUE ", true)]
        [TestCase("0", false)]
        [TestCase("False", false)]
        public void SwitchesAcceptDigitsAndWords(string iniValue, bool expected)
        {
            _ini.Values["ShowPoweredByLogo"] = iniValue;

            Assert.AreEqual(expected, BrandingHelper.Instance.ShowPoweredByLogo);
        }

        [Test]
        public void UnreadableSwitchKeepsTheBrandValue()
        {
            _ini.Values["ShowPoweredByLogo"] = "maybe";

            Assert.AreEqual(_brand.ShowPoweredByLogo, BrandingHelper.Instance.ShowPoweredByLogo);
        }

        [Test]
        public void NumbersAreReadInvariantlyAndUnreadableOnesKeepTheBrandValue()
        {
            // The surrounding spaces are ignored. The next assignment changes the value between
            // reads, and the following read falls back to the brand value.
            _ini.Values["SpreadsheetTraderDomDepthDelta"] = " 12 ";
            Assert.AreEqual(12, BrandingHelper.Instance.SpreadsheetTraderDomDepthDelta);

            _ini.Values["SpreadsheetTraderDomDepthDelta"] = "twelve";
            Assert.AreEqual(_brand.SpreadsheetTraderDomDepthDelta, BrandingHelper.Instance.SpreadsheetTraderDomDepthDelta);
        }

        [Test]
        public void InitializingWithoutIniUsesTheBrandOnly()
        {
            _ini.Values["ProductName"] = "Custom Trader";
            // Initializing with the brand alone drops the INI accessor, so the entry set above is
            // ignored.
            BrandingHelper.Instance.Initialize(_brand);

            Assert.AreEqual(_brand.ProductName, BrandingHelper.Instance.ProductName);
        }
    }
}
