/*
 * Checks how DayTimeFrameCollection parses schedule text of semicolon-separated "h:mm-h:mm"
 * frames. It tests a DateTime against the frames by time of day only, writes the schedule back in
 * a normalized form, rejects overlapping or malformed frames, and reads and writes the same text
 * through the type converter that TypeDescriptor finds.
 */
using System;
using System.ComponentModel;

using NUnit.Framework;

using QUAREVIA.CustomerExperience.Common;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// Day time frames, the schedule of a configuration set that runs by schedule.
    /// </summary>
    [TestFixture]
    public class DayTimeFrameCollectionTests
    {
        [Test]
        public void ScheduleTextGivesFramesThatContainTheirBoundsOnAnyDay()
        {
            // The leading space and the missing spaces around the second dash show that parsing
            // tolerates whitespace; the ToString assertion below shows the normalized spacing.
            DayTimeFrameCollection schedule = DayTimeFrameCollection.Deserialize(" 8:00 - 12:30;14:00-18:00");

            // The dates differ from call to call (2020, 2031), which shows that only the time of
            // day is compared.
            Assert.IsTrue(schedule.Contains(new DateTime(2020, 1, 1, 8, 0, 0)));
            Assert.IsTrue(schedule.Contains(new DateTime(2031, 6, 9, 12, 30, 0, 999)), "seconds and milliseconds beyond the end are dropped");
            Assert.IsFalse(schedule.Contains(new DateTime(2020, 1, 1, 12, 31, 0)));
            // With seconds dropped, 7:59:59 counts as 7:59, one minute before the first frame
            // starts.
            Assert.IsFalse(schedule.Contains(new DateTime(2020, 1, 1, 7, 59, 59)));
            // 17:00 lies only in the second frame, so Contains checks every frame, not just the
            // first.
            Assert.IsTrue(schedule.Contains(new DateTime(2020, 1, 1, 17, 0, 0)));
            Assert.AreEqual("8:00-12:30; 14:00-18:00", schedule.ToString());
            // A null text gives an empty collection, not an exception.
            Assert.IsTrue(DayTimeFrameCollection.Deserialize(null).IsEmpty);
        }

        [Test]
        public void IntersectingOrMalformedFramesAreRejected()
        {
            Assert.Throws<ArgumentException>(() => DayTimeFrameCollection.Deserialize("8:00-12:00; 11:00-13:00"));
            Assert.Throws<ArgumentException>(() => DayTimeFrameCollection.Deserialize("8:00-12:00; 8:00-8:00"), "an empty frame at another frame's start");
            // Whole hours without minutes are not a valid bound.
            Assert.Throws<ArgumentException>(() => DayTimeFrameCollection.Deserialize("8-12"));
            Assert.Throws<ArgumentException>(() => DayTimeFrameCollection.Deserialize("12:00-8:00"), "start after end");
            // Frames that share a bound (12:00) do not count as intersecting.
            Assert.DoesNotThrow(() => DayTimeFrameCollection.Deserialize("8:00-12:00; 12:00-13:00"), "frames may touch");
        }

        [Test]
        public void TypeConverterReadsAndWritesTheScheduleText()
        {
            // The converter is looked up through TypeDescriptor, so this covers how the type
            // declares its converter as well as the conversion itself.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(DayTimeFrameCollection));

            var schedule = (DayTimeFrameCollection)converter.ConvertFromInvariantString("9:15-9:45");
            Assert.IsTrue(schedule.Contains(new DateTime(2020, 1, 1, 9, 30, 0)));
            Assert.AreEqual("9:15-9:45", converter.ConvertToInvariantString(schedule));
            // A single time with no end fails through the converter with the same
            // ArgumentException that Deserialize throws.
            Assert.Throws<ArgumentException>(() => converter.ConvertFromInvariantString("9:15"));
        }
    }
}
