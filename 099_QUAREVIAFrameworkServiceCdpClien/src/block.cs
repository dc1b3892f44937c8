using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Framework.Service.CdpClientContract
{
	/// <summary>
	/// Defines an array of sequential values which have a single corresponding time stamp.
	/// </summary>
	public sealed class TimeStampedArray
	{
#region Constructors

		/// <summary>
		/// Initializes the new instance of the <see cref="TimeStampedArray"/> class.
		/// </summary>
		/// <param name="utcTime">The time associated with each element in the <paramref name="values"/> array.</param>
		/// <param name="values">The values array</param>
		public TimeStampedArray(DateTime utcTime, IList<double?> values)
		{
			// Rejects Local and Unspecified kinds, so every stored stamp is UTC and the ==
			// comparison in Equals always compares UTC against UTC.
			QUAREVIAUtils.VerifyArgument(utcTime.Kind == DateTimeKind.Utc, "The time kind should be UTC.");
			QUAREVIAUtils.VerifyArgumentNotNull(values, "values");

			_utcTime = utcTime;
			// The list reference is kept as given. Count and the indexer read through it, so later
			// changes the caller makes to that list show in this instance and its hash.
			_values = values;
		}

#endregion

#region Properties

		/// <summary>
		/// Specifies the time associated with each element in the <see cref="TimeStampedArray"/> values array.
		/// </summary>
		public DateTime UtcTime { get { return _utcTime; } }


		/// <summary>
		/// Returns the number of elements .
		/// </summary>
		public int Count { get { return _values.Count; } }
#endregion

#region Public members

		/// <summary>
		/// Gets the "raw" data at a specified time
		/// </summary>
		/// <param name="index">Bar index</param>
		public double? this[int index] { get { return this._values[index]; } }
#endregion

#region ToString, Equals, GetHashCode

		/// <summary>
		/// Implementation of <see cref="object.ToString"/>. See base method's info.
		/// </summary>
		public override string ToString()
		{
			ToStringUtility toStr = new ToStringUtility(typeof (TimeStampedArray));
			toStr.Append("_utcTime", _utcTime);
			toStr.Append("_values", _values);
			return toStr.ToString();
		}

		/// <summary>
		/// Compares the time stamp and the values with the specified array.
		/// </summary>
		public bool Equals(TimeStampedArray other)
		{
			if (other == null)
				return false;

			// Values are compared element by element through ArrayUtil.ListEquals, so two distinct
			// lists with the same contents in the same order give equal arrays.
			return _utcTime == other._utcTime &&
			       ArrayUtil.ListEquals(_values, other._values);
		}

		/// <summary>
		/// Implementation of <see cref="object.Equals(object)"/>. See base method's info.
		/// </summary>
		/// <param name="obj">obj</param>
		/// <returns>If the species object is equal to the current object</returns>
		public override bool Equals(object obj)
		{
			// Same reference is equal without comparing the values; a null or non-TimeStampedArray
			// argument falls through to Equals(TimeStampedArray), which returns false.
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as TimeStampedArray);
		}

		/// <summary>
		/// Implementation of <see cref="object.GetHashCode"/>. See base method's info.
		/// </summary>
		public override int GetHashCode()
		{
			// Hashes the time first, then each value in list order, matching the ordered
			// comparison in Equals. An empty list hashes the time alone.
			int hashCode = HashCodeUtility.SEED;
			hashCode = HashCodeUtility.hash(hashCode, _utcTime);
			foreach (double? val in _values)
				hashCode = HashCodeUtility.hash(hashCode, val);
	
			return hashCode;
		}
#endregion

#region Private members

		private readonly DateTime _utcTime;
		private readonly IList<double?> _values;
#endregion
	}

	/// <summary>
	/// Represents a value with a timestamp.
	/// </summary>
	public struct TimeStampedValue
	{
		/// <summary>
		/// Initializes the new instance of the <see cref="TimeStampedValue"/> class.
		/// </summary>
		/// <param name="utcTime">The time stamp.</param>
		/// <param name="value">The value.</param>
		public TimeStampedValue(DateTime utcTime, double? value)
		{
			// Same UTC rule as TimeStampedArray. A default(TimeStampedValue) skips this
			// constructor, so its time has Kind Unspecified.
			QUAREVIAUtils.VerifyArgument(utcTime.Kind == DateTimeKind.Utc, "The time kind should be UTC.");

			_utcTime = utcTime;
			_value = value;
		}


		/// <summary>
		/// Specifies the <see cref="TimeStampedValue"/> timestamp.
		/// </summary>
		public DateTime UtcTime { get { return _utcTime; } }


		/// <summary>
		/// Specifies the <see cref="TimeStampedValue"/> value.
		/// </summary>
		public double? Value { get { return _value; } }


		/// <summary>The time stamp.</summary>
		public readonly DateTime _utcTime;
		/// <summary>The value.</summary>
		public readonly double? _value;
	}
}
