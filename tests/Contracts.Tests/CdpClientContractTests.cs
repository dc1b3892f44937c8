/*
 * NUnit tests that pin down the value behaviour of the market-data contract types. Most tests
 * build two instances from the same inputs and assert that they are equal with equal hash codes,
 * so the types can key a dictionary or be matched against one another, then change a single input
 * and assert that they are unequal. Other tests assert which exception a constructor or factory
 * throws on bad input. The expected ToString texts are checked word for word, so any change to
 * their format must be matched here. The only state the tests share is the fixed UTC timestamp
 * Noon.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using PriceScale = QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale;

namespace Contracts.Tests
{
    /// <summary>
    /// The market-data contract (099): the value types a data request is built from and the data
    /// it hands back.
    /// </summary>
    [TestFixture]
    public class CdpClientContractTests
    {
        /// <summary>
        /// Noon is created with DateTimeKind.Utc because BarData and the time-stamped types refuse
        /// Local and Unspecified times, as BarTimeMustBeUtc and TimeStampsMustBeUtc show.
        /// </summary>
        private static readonly DateTime Noon = new DateTime(2024, 3, 15, 12, 0, 0, DateTimeKind.Utc);

        #region Label requests: scale modes and subscription data

        [Test]
        public void LabelRequestKeysEqualScaleModesOnceAndWritesTheirText()
        {
            // A label request numbers each distinct scale mode once (LabelQuery keys a dictionary
            // by the mode) and writes its text after the "Scale" keyword.
            var first = new ScaleMode(PriceScale.Minimal, ScaleStringFormat.Cdp | ScaleStringFormat.ExcludeExchangeSpecificPriceFormatting);
            // second is a separate instance with the same inputs, so the dictionary lookup below
            // can succeed only through value equality and a matching hash code, not through
            // reference identity.
            var second = new ScaleMode(PriceScale.Minimal, ScaleStringFormat.Cdp | ScaleStringFormat.ExcludeExchangeSpecificPriceFormatting);
            var tags = new Dictionary<ScaleMode, int> { { first, 1 } };

            Assert.IsTrue(tags.ContainsKey(second));
            Assert.AreEqual("Minimal Cdp ExcludeExchangeSpecificPriceFormatting", second.ToString());
            // A mode with scale Minimal and format flags is not the default, unlike the
            // PriceScale.None mode without a format in the next test.
            Assert.IsFalse(second.IsDefault);
        }

        [Test]
        public void ScaleModeWithoutScaleOrFormatIsTheDefaultWithEmptyText()
        {
            // The one-argument constructor leaves the format empty, so PriceScale.None on its own
            // is the default mode, and its text is empty rather than "None".
            var mode = new ScaleMode(PriceScale.None);

            Assert.IsTrue(mode.IsDefault);
            Assert.AreEqual(string.Empty, mode.ToString());
        }

        [Test]
        public void ScaleModeTextNamesTheExclusiveFormatBeforeTheFlags()
        {
            var mode = new ScaleMode(PriceScale.Tick, ScaleStringFormat.FormatQss | ScaleStringFormat.ShowMinimalPriceWithTrailingZero);

            Assert.AreEqual("Tick FormatQss ShowMinimalPriceWithTrailingZero", mode.ToString());
        }

        [Test]
        public void ScaleModesDifferByFormatAlone()
        {
            var plain = new ScaleMode(PriceScale.UseSourceDataPriceScale);
            var formatted = new ScaleMode(PriceScale.UseSourceDataPriceScale, ScaleStringFormat.ShowMinimalPriceWithTrailingZero);

            // The scale is the same and only the format differs, which must be enough to make the
            // modes unequal; the plain mode's text is just the scale name, with no trailing space.
            Assert.AreNotEqual(plain, formatted);
            Assert.AreEqual("UseSourceDataPriceScale", plain.ToString());
        }

        [Test]
        public void LabelSubscriptionDataComparesLabelsCaseSensitively()
        {
            var mode = new ScaleMode(PriceScale.ShowAsIntegral);

            // The second ScaleMode is a new instance with the same scale, so this equality depends
            // on ScaleMode value equality; the next assert changes only the letter case of the
            // label.
            Assert.AreEqual(new LabelSubscriptionData("expirationdate", mode), new LabelSubscriptionData("expirationdate", new ScaleMode(PriceScale.ShowAsIntegral)));
            Assert.AreNotEqual(new LabelSubscriptionData("expirationdate", mode), new LabelSubscriptionData("ExpirationDate", mode));
        }

        [Test]
        public void LabelSubscriptionDataRejectsEmptyLabelAndMissingScaleMode()
        {
            // An empty label gives ArgumentException, while a null scale mode gives the more
            // specific ArgumentNullException.
            Assert.Throws<ArgumentException>(() => new LabelSubscriptionData(string.Empty, new ScaleMode(PriceScale.None)));
            Assert.Throws<ArgumentNullException>(() => new LabelSubscriptionData("bid", null));
        }

        #endregion

        #region Notification modes and subscription parameters

        [Test]
        public void ConsolidatingModesAreEqualByIntervalAndWriteIt()
        {
            DataUpdateNotificationMode first = DataUpdateNotificationMode.GetOrCreateNotificationMode(DataUpdateNotificationModeCode.Consolidate, 500);
            DataUpdateNotificationMode second = DataUpdateNotificationMode.GetOrCreateNotificationMode(DataUpdateNotificationModeCode.Consolidate, 500);

            // The factory returns a new Consolidate instance on each call, so the asserts that
            // follow test value equality on code and interval: 500 equals 500, and 500 differs
            // from 250.
            Assert.AreNotSame(first, second);
            Assert.AreEqual(first, second);
            Assert.AreEqual(first.GetHashCode(), second.GetHashCode());
            Assert.AreEqual("Consolidate 500", first.ToString());
            Assert.AreNotEqual(first, DataUpdateNotificationMode.GetOrCreateNotificationMode(DataUpdateNotificationModeCode.Consolidate, 250));
        }

        [Test]
        public void ModesWithoutIntervalAreSharedInstances()
        {
            // Codes without an interval give shared instances, so AreSame is used, and the
            // interval argument of 0 makes no difference.
            Assert.AreSame(DataUpdateNotificationMode.NoNotificationMode,
                DataUpdateNotificationMode.GetOrCreateNotificationMode(DataUpdateNotificationModeCode.None, 0));
            Assert.AreSame(DataUpdateNotificationMode.SessionInheritedMode,
                DataUpdateNotificationMode.GetOrCreateNotificationMode(DataUpdateNotificationModeCode.SessionInherited, 0));
        }

        [Test]
        public void ConsolidatingModeNeedsPositiveInterval()
        {
            Assert.Throws<ArgumentException>(() => new ConsolidateAndPeriodDataUpdateNotificationMode(0));
        }

        [Test]
        public void LegacyConsolidationCodeIsNotAModeOfItsOwn()
        {
            // ConsolidateAndPeriod is read from the configuration; the adapter builds the mode
            // itself, so the factory refuses the code.
            Assert.Throws<InvalidOperationException>(() =>
                DataUpdateNotificationMode.GetOrCreateNotificationMode(DataUpdateNotificationModeCode.ConsolidateAndPeriod, 20));
        }

        [Test]
        public void SubscriptionParametersAreEqualByValue()
        {
            var contextId = Guid.NewGuid();
            var first = new LabelSubscriptionParameters { SessionNumber = 2, OptionContextId = contextId, ErrorMode = ErrorMode.NoErrors };
            var second = new LabelSubscriptionParameters { SessionNumber = 2, OptionContextId = contextId, ErrorMode = ErrorMode.NoErrors };

            Assert.AreEqual(first, second);
            Assert.AreEqual(first.GetHashCode(), second.GetHashCode());

            // Setting the nullable SessionNumber to null on one side must break equality, so null
            // and 2 count as different values.
            second.SessionNumber = null;
            Assert.AreNotEqual(first, second);
        }

        [Test]
        public void DomNotificationSpecificationText()
        {
            // The text is the interval, then "snapshot" when the flag is true, then "compress".
            // With a null interval and false, the first two words are empty, which leaves two
            // spaces before "compress".
            Assert.AreEqual("500 snapshot compress", new NotificationSpecification(500, true).ToString());
            Assert.AreEqual("  compress", new NotificationSpecification(null, false).ToString());
        }

        #endregion

        #region Option group filters

        [Test]
        public void OptionGroupFilterByMonthsIsEqualByValue()
        {
            // This filter is by months: from March 2024 to June 2024, with both number arguments
            // left null.
            var first = new OptionGroupSubscriptionParameters(OptionType.Call, new MonthData(3, 2024), new MonthData(6, 2024), null, null);
            var second = new OptionGroupSubscriptionParameters(OptionType.Call, new MonthData(3, 2024), new MonthData(6, 2024), null, null);

            Assert.AreEqual(first, second);
            Assert.AreEqual(first.GetHashCode(), second.GetHashCode());
            Assert.AreNotEqual(first, new OptionGroupSubscriptionParameters(OptionType.Put, new MonthData(3, 2024), new MonthData(6, 2024), null, null));
        }

        [Test]
        public void OptionGroupFilterNeedsBothEndsOfARange()
        {
            // A start month without an end month, or a start number without an end number, is
            // refused, because each range needs both ends.
            Assert.Throws<ArgumentException>(() => new OptionGroupSubscriptionParameters(null, new MonthData(3, 2024), null, null, null));
            Assert.Throws<ArgumentException>(() => new OptionGroupSubscriptionParameters(null, null, null, 1, null));
        }

        [Test]
        public void OptionGroupFilterIsByMonthsOrByNumbers()
        {
            // A complete month range together with a complete number range is refused, because a
            // filter uses one kind of range only.
            Assert.Throws<ArgumentException>(() => new OptionGroupSubscriptionParameters(null, new MonthData(3, 2024), new MonthData(3, 2024), 1, 2));
        }

        [Test]
        public void MonthOutsideTheCalendarIsRejected()
        {
            // Month 13 is refused, and the year 2100 is refused as well, so MonthData also limits
            // the year.
            Assert.Throws<ArgumentException>(() => new MonthData(13, 2024));
            Assert.Throws<ArgumentException>(() => new MonthData(5, 2100));
        }

        #endregion

        #region Data handed back: bars, arrays, scale data

        [Test]
        public void BarsAreEqualFieldByFieldWithAbsentValues()
        {
            var first = new BarData { UtcTime = Noon, Open = 10.5, Close = 11, High = 12, Low = null, Volume = 300m };
            var second = new BarData { UtcTime = Noon, Open = 10.5, Close = 11, High = 12, Low = null, Volume = 300m };

            Assert.AreEqual(first, second);
            Assert.AreEqual(first.GetHashCode(), second.GetHashCode());

            second.Low = 0;
            Assert.AreNotEqual(first, second, "an absent low is not a low of zero");
        }

        [Test]
        public void BarTimeMustBeUtc()
        {
            var bar = new BarData();

            // The check is in the UtcTime setter, so the exception is thrown at the assignment
            // itself.
            Assert.Throws<ArgumentException>(() => bar.UtcTime = new DateTime(2024, 3, 15, 12, 0, 0, DateTimeKind.Local));
        }

        [Test]
        public void TimeStampedArraysAreEqualElementByElement()
        {
            var first = new TimeStampedArray(Noon, new List<double?> { 1.5, null, 3 });
            // second is built from an array rather than a List, so equality must compare the
            // elements and not the collection type.
            var second = new TimeStampedArray(Noon, new[] { 1.5, (double?)null, 3 });

            Assert.AreEqual(first, second);
            Assert.AreEqual(first.GetHashCode(), second.GetHashCode());
            Assert.AreNotEqual(first, new TimeStampedArray(Noon.AddMinutes(1), new List<double?> { 1.5, null, 3 }));
            // The same values in another order must be unequal: the comparison is by position, and
            // a null at index 1 differs from a null at index 2.
            Assert.AreNotEqual(first, new TimeStampedArray(Noon, new List<double?> { 1.5, 3, null }));
        }

        [Test]
        public void TimeStampsMustBeUtc()
        {
            var unspecifiedTime = new DateTime(2024, 3, 15, 12, 0, 0, DateTimeKind.Unspecified);

            // Unspecified times are refused, not only Local ones, and this holds for
            // TimeStampedArray even when its value list is empty.
            Assert.Throws<ArgumentException>(() => new TimeStampedArray(unspecifiedTime, new List<double?>()));
            Assert.Throws<ArgumentException>(() => new TimeStampedValue(unspecifiedTime, 1));
        }

        [Test]
        public void ScaleDataIsEqualByScaleAndDisplaySpecification()
        {
            var display = new PriceDisplaySpecification { DecimalPlaces = 2, IsPadded = true };
            var other = new PriceDisplaySpecification { DecimalPlaces = 3, IsPadded = true };

            // Both sides share the same display instance. Only the next-but-one assert, with other
            // differing in DecimalPlaces alone, shows that the display is compared by its
            // contents.
            Assert.AreEqual(new ScaleData(-2, display, false), new ScaleData(-2, display, false));
            Assert.AreEqual(new ScaleData(-2, display, false).GetHashCode(), new ScaleData(-2, display, false).GetHashCode());
            Assert.AreNotEqual(new ScaleData(-2, display, false), new ScaleData(-2, other, false));
            // Changing only the last constructor argument must also break equality.
            Assert.AreNotEqual(new ScaleData(-2, display, false), new ScaleData(-2, display, true));
        }

        #endregion
    }
}
