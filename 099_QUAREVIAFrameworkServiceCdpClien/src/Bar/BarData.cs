/*
 * Holds one price bar: a UTC time plus optional open, close, high and low prices and an optional
 * volume, compared by value. ToString, Equals and GetHashCode read all six fields in the same
 * order, so a new field must be added to all three, or two bars that are equal could hash
 * differently.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Service.CdpClientContract.Bar
{
	public sealed class BarData
	{
		private DateTime _utcTime;
		private double? _open;
		private double? _close;
		private double? _high;
		private double? _low;
		private decimal? _volume;

		public BarData()
		{
			// The time starts at an epoch constant rather than default(DateTime), so a new bar has
			// a defined time before any is set.
			_utcTime = QUAREVIAEpoch.EARLIEST_TIME;
		}

		public DateTime UtcTime
		{
			get => _utcTime;
			set
			{
				// The kind is verified as UTC before the value is stored.
				QUAREVIAUtils.VerifyArgument(value.Kind == DateTimeKind.Utc, "The time kind should be UTC.");
				_utcTime = value;
			}
		}

		public double? Open
		{
			get => _open;
			set => _open = value;
		}

		public double? Close
		{
			get => _close;
			set => _close = value;
		}

		public double? High
		{
			get => _high;
			set => _high = value;
		}

		public double? Low
		{
			get => _low;
			set => _low = value;
		}

		public decimal? Volume
		{
			get => _volume;
			set => _volume = value;
		}

		public override string ToString()
		{
			var toStringUtility = new ToStringUtility(typeof(BarData));
			toStringUtility.Append("_utcTime", _utcTime);
			toStringUtility.Append("_open", _open);
			toStringUtility.Append("_close", _close);
			toStringUtility.Append("_high", _high);
			toStringUtility.Append("_low", _low);
			toStringUtility.Append("_volume", _volume);
			return toStringUtility.ToString();
		}

		public bool Equals(BarData other)
		{
			if (other == null)
				return false;
			// Nullable == is true when both sides are null, so a bar with Open null differs from
			// one with Open 0.
			return
				_utcTime == other._utcTime &&
				(_open == other._open) &&
				(_close == other._close) &&
				(_high == other._high) &&
				(_low == other._low) &&
				(_volume == other._volume);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;
			// For any other type, "as" yields null, and Equals(BarData) then returns false.
			return Equals(obj as BarData);
		}

		public override int GetHashCode()
		{
			// Each call folds one field into the running seed.
			int seed = HashCodeUtility.SEED;
			seed = HashCodeUtility.hash(seed, _utcTime);
			seed = HashCodeUtility.hash(seed, _open);
			seed = HashCodeUtility.hash(seed, _close);
			seed = HashCodeUtility.hash(seed, _high);
			seed = HashCodeUtility.hash(seed, _low);
			seed = HashCodeUtility.hash(seed, _volume);
			return seed;
		}
	}
}
