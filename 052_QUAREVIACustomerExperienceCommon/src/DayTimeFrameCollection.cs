/*
 * Holds a list of non-overlapping DayTimeFrame ranges and converts it to and from text such as
 * "8:00-12:00; 13:00-17:30". Deserialize checks the whole string against one regular expression,
 * then feeds each captured start/end pair through Add, which enforces the no-overlap rule. A
 * parsed collection therefore obeys the same rules as one built in code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	[Serializable]
	[TypeConverter(typeof(DayTimeFrameCollectionConverter))]
	public sealed class DayTimeFrameCollection
	{
		#region Serialization Constants
		public const char DAY_TIME_FRAME_COLLECTION_DELIMITER = ';';

		/// <summary>
		/// Matches H:MM or HH:MM, with a first hour digit of 0 to 2 and minutes 00 to 59. It does
		/// not cap the hour at 23.
		/// </summary>
		private static readonly string _dayTimeSpanPattern = @"[0-2]?\d:[0-5]\d";
		/// <summary>
		/// Describes one frame: a start and an end time joined by the frame delimiter, with
		/// optional whitespace around each part, captured into the named groups.
		/// </summary>
		private static readonly string _dayTimeFramePattern = string.Format(@"\s*(?<{1}>{0})\s*{3}\s*(?<{2}>{0})\s*",
			_dayTimeSpanPattern, DAY_TIME_FRAME_START_GROUP, DAY_TIME_FRAME_END_GROUP, DayTimeFrame.DAY_TIME_FRAME_DELIMITER);

		/// <summary>
		/// Anchored, so the entire string must be one frame followed by zero or more
		/// delimiter-separated frames. Because the named groups repeat, each repetition adds one
		/// capture.
		/// </summary>
		private static readonly string _dayTimeFrameCollectionPattern = string.Format(@"^{0}({1}{0})*$",
			_dayTimeFramePattern, DAY_TIME_FRAME_COLLECTION_DELIMITER);

		private const string DAY_TIME_FRAME_START_GROUP = "Start";
		private const string DAY_TIME_FRAME_END_GROUP = "End";
		#endregion

		#region Private Members (Data and Integrity Fields)
		private readonly List<DayTimeFrame> _items = new List<DayTimeFrame>();
		#endregion

		#region Constructors
		public DayTimeFrameCollection()
		{
		} 
		#endregion

		#region Methods
		
		#region Manipulators
		/// <summary>
		/// Each new frame is tested against every stored frame before it is added, so a failing
		/// check leaves the list unchanged.
		/// </summary>
		public void Add(DayTimeFrame dayTimeFrame)
		{
			// Verify that no existing time frames intersect new one
			foreach (DayTimeFrame item in _items)
			{
				QUAREVIAUtils.VerifyArgument(!item.Intersects(dayTimeFrame), "Time frames {0} and {1} intersect.", item, dayTimeFrame);
			}

			// No duplicated time frames found. Add a new  one.
			_items.Add(dayTimeFrame);
		}
		#endregion

		#region Accessors
		public bool IsEmpty
		{
			get { return _items.Count == 0; }
		}

		/// <summary>
		/// Gets a boolean indicating whether the provided time belongs to any of the contained time frames.
		/// </summary>
		public bool Contains(DateTime time)
		{
			foreach (DayTimeFrame item in _items)
			{
				if (item.Contains(time))
					return true;
			}

			return false;
		}
		#endregion

		#region Serialization Methods
		public static DayTimeFrameCollection Deserialize(string serializedDayTimeFrameCollection)
		{
			DayTimeFrameCollection dayTimeFrameCollection = new DayTimeFrameCollection();

			// A null or empty string yields an empty collection rather than an error.
			if (String.IsNullOrEmpty(serializedDayTimeFrameCollection))
				return dayTimeFrameCollection;

			Match match = Regex.Match(serializedDayTimeFrameCollection, _dayTimeFrameCollectionPattern);
			QUAREVIAUtils.VerifyArgument(match.Success, "Day time frame collection format is incorrect.");

			Group startGroup = match.Groups[DAY_TIME_FRAME_START_GROUP];
			Group endGroup = match.Groups[DAY_TIME_FRAME_END_GROUP];

			// Each frame match adds one start and one end capture, so the counts agree for any
			// string that passed the pattern.
			QUAREVIAUtils.Verify(startGroup.Captures.Count == endGroup.Captures.Count,
							"Inconsistent numbers of day time frame starts and ends are found.");

			// Captures are paired by index. Example: "8:00-12:00;13:00 - 17:30" yields starts 8:00
			// and 13:00 and ends 12:00 and 17:30, which gives two frames. An overlapping input
			// such as "8:00-12:00;11:00-13:00" is rejected by Add.
			for (int i = 0; i < startGroup.Captures.Count; i++)
			{
				TimeSpan start = TimeSpan.Parse(startGroup.Captures[i].Value);
				TimeSpan end = TimeSpan.Parse(endGroup.Captures[i].Value);
				dayTimeFrameCollection.Add(new DayTimeFrame(start, end));
			}

			return dayTimeFrameCollection;
		}

		public static string Serialize(DayTimeFrameCollection dayTimeFrameCollection)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dayTimeFrameCollection, "dayTimeFrameCollection");

			StringBuilder returnValue = new StringBuilder();
			foreach (DayTimeFrame item in dayTimeFrameCollection._items)
			{
				// The separator goes only between items, giving "; ", which the parse pattern
				// accepts because whitespace is allowed after the delimiter.
				if (returnValue.Length != 0)
				{
					returnValue.Append(DAY_TIME_FRAME_COLLECTION_DELIMITER);
					returnValue.Append(" ");
				}

				returnValue.Append(item);
			}

			return returnValue.ToString();
		}
		#endregion

		#endregion

		#region Object Overrides

		public override string ToString()
		{
			return Serialize(this);
		}

		#endregion
	}
}
