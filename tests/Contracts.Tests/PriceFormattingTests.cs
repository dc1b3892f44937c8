/*
 * Checks the price formatter end to end; helpers wrap Format and Unformat so each test passes only
 * a price, a scale and a display specification, with the info class fixed. In the cases below a
 * negative scale gives that many decimal places and a positive one is the tick denominator of a
 * fraction. The expectations cover rounding versus cutting, decimal-place overrides, sign,
 * separator and padding, half ticks, parse failures reported as null, volumes with extra
 * resolution, and a JSON round trip of the specification.
 */
using NUnit.Framework;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;

namespace Contracts.Tests
{
    /// <summary>
    /// The price formatter (015) over the host's formatting library (its stand-in,
    /// libFormatPriceWrapper_64.so): prices of decimal and fractional tick sizes shown as the
    /// display specification asks and read back, volumes, and the specification as JSON.
    /// </summary>
    [TestFixture]
    public class PriceFormattingTests
    {
        /// <summary>Info class of prices (ScaleData's default).</summary>
        private const int PRICE_CLASS = 4;

        /// <summary>
        /// NUnit reuses one fixture instance for all of its tests, so every test shares this
        /// formatter.
        /// </summary>
        private readonly IPriceFormatter _formatter = new PriceFormatter();

        /// <summary>
        /// Sets only RoundDecimal; most tests use it, so leaving it out, as in
        /// WithoutRoundingThePriceIsCut, isolates the cutting behaviour.
        /// </summary>
        private static PriceDisplaySpecification rounded()
        {
            return new PriceDisplaySpecification { RoundDecimal = true };
        }

        private string format(double price, short scale, PriceDisplaySpecification specification)
        {
            return _formatter.Format(price, scale, specification, PRICE_CLASS);
        }

        private double? unformat(string text, short scale, PriceDisplaySpecification specification)
        {
            double value;
            // Unformat's bool result is turned into null on failure, so assertions can compare
            // directly against either a value or null.
            return _formatter.Unformat(text, scale, specification, PRICE_CLASS, out value) ? value : (double?)null;
        }

        #region A price shown in its symbol's scale and read back

        [Test]
        public void PricesOfDecimalAndFractionalTicksAreShownAndReadBack()
        {
            // A future quoted in hundredths and a bond quoted in 32nds with half ticks.
            Assert.AreEqual("4512.25", format(4512.25, -2, rounded()));
            Assert.AreEqual(4512.25, unformat("4512.25", -2, rounded()));

            // 101.515625 is 101 plus 16.5/32, so the half tick is written as "+".
            Assert.AreEqual("101'16+", format(101.515625, 32, new PriceDisplaySpecification { RoundDecimal = true, AllowPlusesForHalves = true }));
            // Reading back works without AllowPlusesForHalves, so the parser accepts "+" whatever
            // the specification says.
            Assert.AreEqual(101.515625, unformat("101'16+", 32, rounded()));
        }

        #endregion

        #region Decimal tick sizes

        [Test]
        public void DecimalPlacesFollowTheScale()
        {
            // Scale -2 gives two places, so 1234.5 is padded to "1234.50".
            Assert.AreEqual("1234.50", format(1234.5, -2, rounded()));
            Assert.AreEqual("1.2346", format(1.23456, -4, rounded()));
            Assert.AreEqual("1235", format(1234.5, 0, rounded()), "a half rounds away from zero");
        }

        [Test]
        public void WithoutRoundingThePriceIsCut()
        {
            // Cutting drops the digits after the fourth place; 1.23456 becomes 1.2345 where
            // rounding would give 1.2346. Negative prices are cut toward zero.
            Assert.AreEqual("1.2345", format(1.23456, -4, new PriceDisplaySpecification()));
            Assert.AreEqual("-1.2345", format(-1.23456, -4, new PriceDisplaySpecification()));
        }

        [Test]
        public void UserAndAuxiliaryDecimalPlacesOverrideTheScale()
        {
            // DecimalPlaces 3 replaces the scale's two places.
            Assert.AreEqual("1234.500", format(1234.5, -2, new PriceDisplaySpecification { RoundDecimal = true, UserDefinedDecimalPlaces = true, DecimalPlaces = 3 }));
            Assert.AreEqual("1234.5", format(1234.5, -2, new PriceDisplaySpecification { RoundDecimal = true, UseAuxDecimalPlaces = true, AuxDecimalPlaces = 1 }));
            // NumberExtraResolution 1 adds one place to the scale's two, giving three.
            Assert.AreEqual("1234.500", format(1234.5, -2, new PriceDisplaySpecification { RoundDecimal = true, NumberExtraResolution = 1 }));
        }

        [Test]
        public void TrailingZerosAreDroppedOnRequest()
        {
            var specification = new PriceDisplaySpecification { RoundDecimal = true, EliminateDec0 = true };

            // At scale -4 the value is first 1234.5000; trailing zeros go, and for 1234 the
            // separator goes with them.
            Assert.AreEqual("1234.5", format(1234.5, -4, specification));
            Assert.AreEqual("1234", format(1234, -4, specification));
        }

        [Test]
        public void SignSeparatorAndPadding()
        {
            Assert.AreEqual("+12.50", format(12.5, -2, new PriceDisplaySpecification { RoundDecimal = true, ForceSign = true }));
            // ForceSign leaves zero unsigned.
            Assert.AreEqual("0.00", format(0, -2, new PriceDisplaySpecification { RoundDecimal = true, ForceSign = true }), "zero has no sign");
            Assert.AreEqual("-12.50", format(-12.5, -2, rounded()));
            Assert.AreEqual("12,50", format(12.5, -2, new PriceDisplaySpecification { RoundDecimal = true, DecimalSeparator = (byte)',' }));
            // "12.50" is five characters, so five spaces pad it on the left to NumberOfChars 10.
            Assert.AreEqual("     12.50", format(12.5, -2, new PriceDisplaySpecification { RoundDecimal = true, IsPadded = true, NumberOfChars = 10 }));
        }

        [Test]
        public void DecimalTextIsReadWithTheSpecificationsSeparator()
        {
            var comma = new PriceDisplaySpecification { DecimalSeparator = (byte)',' };

            Assert.AreEqual(1234.5, unformat("1234,50", -2, comma));
            // Surrounding spaces are ignored when reading.
            Assert.AreEqual(-0.75, unformat(" -0.75 ", -2, rounded()));
            // With a comma separator, a dot makes the text unreadable.
            Assert.IsNull(unformat("1234.50", -2, comma));
        }

        [Test]
        public void TextThatIsNoPriceIsRefused()
        {
            Assert.IsNull(unformat("abc", -2, rounded()));
            Assert.IsNull(unformat("12.5x", -2, rounded()));
            Assert.IsNull(unformat(string.Empty, -2, rounded()));
        }

        [Test]
        public void PriceThatCannotBeShownGivesEmptyText()
        {
            // NaN yields an empty string rather than an exception.
            Assert.AreEqual(string.Empty, format(double.NaN, -2, rounded()));
        }

        #endregion

        #region Fractional tick sizes

        [Test]
        public void FractionsAreShownInTicksOfTheScale()
        {
            // 0.5 × 32 = 16 ticks. Eighths use one digit (0.125 × 8 = "1"); 32nds and 64ths use
            // two (5/64 = "05"). For -2.25 the sign stays on the whole part, and 0.25 × 32 = "08".
            Assert.AreEqual("101'16", format(101.5, 32, rounded()));
            Assert.AreEqual("99'1", format(99.125, 8, rounded()));
            Assert.AreEqual("0'05", format(5.0 / 64, 64, rounded()));
            Assert.AreEqual("-2'08", format(-2.25, 32, rounded()));
        }

        [Test]
        public void HalfTicksAreWrittenAsPlusOrAsFiveTenths()
        {
            var pluses = new PriceDisplaySpecification { RoundDecimal = true, AllowPlusesForHalves = true };

            Assert.AreEqual("101'16+", format(101.515625, 32, pluses));
            // Plain text writes the half tick as ".5", even though the specification allows
            // pluses.
            Assert.AreEqual("101'16.5", _formatter.FormatToPlainText(101.515625, 32, pluses, PRICE_CLASS), "plain text has no pluses");
            // The formatter does not modify the specification it is given.
            Assert.IsTrue(pluses.AllowPlusesForHalves, "the caller's specification is left as it was");
        }

        [Test]
        public void ZeroFractionIsDroppedOnRequest()
        {
            // EliminateDec0 drops a zero fraction together with the apostrophe.
            Assert.AreEqual("101", format(101, 32, new PriceDisplaySpecification { RoundDecimal = true, EliminateDec0 = true }));
            Assert.AreEqual("101'00", format(101, 32, rounded()));
        }

        [Test]
        public void FractionalTextIsReadInTicks()
        {
            // 16.5/32 = 0.515625, added to 101.
            Assert.AreEqual(101.515625, unformat("101'16.5", 32, rounded()));
            Assert.AreEqual(99.125, unformat("99'1", 8, rounded()));
            Assert.AreEqual(101, unformat("101", 32, rounded()));
            // 40 is at least the 32 ticks of a whole unit.
            Assert.IsNull(unformat("101'40", 32, rounded()), "a numerator of a whole tick count or more is no price");
            // At a fractional scale a decimal point is not accepted.
            Assert.IsNull(unformat("101.5", 32, rounded()));
        }

        #endregion

        #region Plain text, volumes and the specification as JSON

        [Test]
        public void PlainTextIsReadWithTheInvariantCulture()
        {
            double value;

            Assert.IsTrue(_formatter.UnformatFromPlainText("1.5", out value));
            Assert.AreEqual(1.5, value);
            // Under the invariant culture the comma is not a decimal separator, so "1,5" fails.
            Assert.IsFalse(_formatter.UnformatFromPlainText("1,5", out value));
        }

        [Test]
        public void VolumesHaveTheirExtraResolution()
        {
            // The two parameter sets differ only in the third argument, 0 versus 2, which sets the
            // volume's decimal places in the assertions below.
            var whole = FormatInfoParams.Create(PRICE_CLASS, -2, 0, 0, rounded());
            var hundredths = FormatInfoParams.Create(PRICE_CLASS, -2, 2, 0, rounded());

            Assert.AreEqual("1500", _formatter.FormatVolume(1500.4, whole));
            Assert.AreEqual("1500.40", _formatter.FormatVolume(1500.4, hundredths));
            // The decimal overload gives the same text as the double one.
            Assert.AreEqual("1500.40", _formatter.FormatVolume(1500.4m, hundredths));
            Assert.AreEqual("-3", _formatter.FormatVolume(-3.0, whole));
        }

        [Test]
        public void PriceWithGivenParametersUsesTheirScale()
        {
            FormatInfoParams parameters = FormatInfoParams.Create(PRICE_CLASS, -3, 0, 0, rounded());

            // The parameters' scale of -3 gives three places.
            Assert.AreEqual("7.125", _formatter.Format(7.125, parameters));
        }

        [Test]
        public void DisplaySpecificationSurvivesJson()
        {
            var specification = new PriceDisplaySpecification
            {
                IsPadded = true, AllowPlusesForHalves = true, NumberOfChars = 9, DisplayMode = 2, FractionDisplayMode = 1,
                RoundDecimal = true, DecimalSeparator = (byte)',', NumberExtraResolution = 1, DecimalPlaces = 4,
                AuxDecimalPlaces = 2, UseAuxDecimalPlaces = true
            };

            string json = _formatter.ToJson(specification);

            // The property name is matched exactly as serialized, with no spaces around the colon.
            StringAssert.Contains("\"NumberOfChars\":9", json);
            // AreEqual against the deserialized object shows that the specification compares by
            // value and that every field set above survives the round trip.
            Assert.AreEqual(specification, _formatter.FromJson(json));
        }

        [Test]
        public void TextThatIsNoJsonGivesTheEmptySpecification()
        {
            // Text that cannot be parsed yields a default specification rather than an exception.
            Assert.AreEqual(new PriceDisplaySpecification(), _formatter.FromJson("not json"));
        }

        #endregion
    }
}
