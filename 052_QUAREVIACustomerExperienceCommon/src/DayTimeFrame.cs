using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Denotes the boundaries of a day start and end times.
	/// </summary>
	[Serializable]
	public sealed class DayTimeFrame
	{
		#region Serialization Constants
		public const char DAY_TIME_FRAME_DELIMITER = '-';
		#endregion

		#region Private Members (Data and Integrity Fields)
		private readonly TimeSpan _start;
		private readonly TimeSpan _end; 
		#endregion

		#region Constructors
		/// <summary>
		/// Leaves Start and End at zero: a zero-length frame at midnight.
		/// </summary>
		public DayTimeFrame()
		{ }

		/// <summary>
		/// Instantiates a new instance of this DayTimeFrame class.
		/// </summary>
		/// <param name="start">Denotes the start of this time frame during a day.</param>
		/// <param name="end">Denotes the end of this time frame during a day.</param>
		public DayTimeFrame(TimeSpan start, TimeSpan end)
		{
			// Both bounds lie within a single day. Start may equal End.
			QUAREVIAUtils.VerifyArgument(start.Days == 0, "Days must not be specified in day time frame start.");
			QUAREVIAUtils.VerifyArgument(end.Days == 0, "Days must not be specified in day time frame end.");
			QUAREVIAUtils.VerifyArgument(start <= end, "Day time frame start must precede end.");

			_start = start;
			_end = end;
		} 
		#endregion

		#region Properties
		public TimeSpan Start
		{
			get { return _start; }
		}

		public TimeSpan End
		{
			get { return _end; }
		} 
		#endregion

		#region Methods
		public bool Intersects(DayTimeFrame dayTimeFrame)
		{
			TimeSpan dayTimeFrameStart = dayTimeFrame.Start;
			TimeSpan dayTimeFrameEnd = dayTimeFrame.End;

			// intersects in general case
			if (dayTimeFrameStart < _end && dayTimeFrameEnd > _start)
				return true;

			// boundaries touch
			if (dayTimeFrameStart == this._start)
			{
				if (dayTimeFrameStart == dayTimeFrameEnd || _start == _end)
				{
					return true;
				}
			}

			return false;
		}

		public bool Contains(DateTime time)
		{
			// Date and milliseconds are dropped and both bounds are inclusive, so 09:00:00 lies in
			// 08:00-09:00.
			TimeSpan timeToCheck = new TimeSpan(time.Hour, time.Minute, time.Second);
			return timeToCheck >= _start && timeToCheck <= _end;
		} 
		#endregion

		#region Object Overrides

		public override string ToString()
		{
			// The hour is not padded and seconds are not printed, e.g. "8:05-17:30".
			return string.Format("{0}:{1:d2}{4}{2}:{3:d2}",
				this._start.Hours, this._start.Minutes,
				this._end.Hours, this._end.Minutes,
				DAY_TIME_FRAME_DELIMITER);
		}

		public override int GetHashCode()
		{
			// Equal frames share a start, so they share this hash.
			return _start.Milliseconds;
		}

		public override bool Equals(object obj)
		{
			DayTimeFrame timeFrame = obj as DayTimeFrame;
			if (timeFrame == null)
				return false;

			return _start == timeFrame._start && _end == timeFrame._end;
		} 

		#endregion
	}
}
