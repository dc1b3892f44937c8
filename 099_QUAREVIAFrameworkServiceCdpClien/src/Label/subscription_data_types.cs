using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	/// <summary>
	/// Data to use when subscribing with the ISubscriptionService
	/// </summary>
	public sealed class LabelSubscriptionData : IEquatable<LabelSubscriptionData>
	{
		private readonly string _label;
		private readonly ScaleMode _scaleMode;

		/// <summary>
		/// Constructor - @label to use for subscription along with scale mode.
		/// </summary>
		/// <param name="label">Label to use for subscription.</param>
		/// <param name="scaleMode">Labels scale mode.</param>
		public LabelSubscriptionData(string label, ScaleMode scaleMode)
		{
			// Null and empty labels are rejected. The scale mode must be non-null, which lets
			// Equals call _scaleMode.Equals directly.
			_label = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(label, "label");
			_scaleMode = QUAREVIAUtils.EnsureArgumentNotNull(scaleMode, "scaleMode");
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public bool Equals(LabelSubscriptionData other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// Labels match case-sensitively, so "abc" and "ABC" are different subscriptions.
			return String.Equals(_label, other._label, StringComparison.Ordinal) &&
			       _scaleMode.Equals(other.ScaleMode);
		}

		/// <summary>
		/// Label.
		/// </summary>
		public string Label { get { return _label; } }

		/// <summary>
		/// Scale mode.
		/// </summary>
		public ScaleMode ScaleMode { get { return _scaleMode; } }

		/// <summary>
		/// Comparer
		/// </summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as LabelSubscriptionData);
		}

		/// <summary>
		/// To string
		/// </summary>
		public override string ToString()
		{
			return
				new ToStringUtility(GetType()).Append("Label", _label).Append("Scale", _scaleMode).
					ToString();
		}

		/// <summary>
		/// Hash code
		/// </summary>
		public override int GetHashCode()
		{
			// Hashes the label and the scale mode, the same pair that Equals compares.
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _label), _scaleMode);
		}
	}

	/// <summary>
	/// Class which represent scale mode.
	/// </summary>
	public sealed partial class ScaleMode : IEquatable<ScaleMode>
	{
		private readonly string _scaleMode;
		private readonly PriceScale _priceScale;
		private readonly ScaleStringFormat _scaleStringFormat;

		/// <summary>
		/// Constructor - creates unadjusted scale mode using provided price scale.
		/// </summary>
		/// <param name="priceScale">Price scale.</param>
		public ScaleMode(PriceScale priceScale)
			: this(priceScale, ScaleStringFormat.None)
		{
		}

		/// <summary>
		/// Constructor - creates scale mode using provided price scale and string format.
		/// </summary>
		/// <param name="priceScale">Price scale.</param>
		/// <param name="scaleStringFormat">String format.</param>
		public ScaleMode(PriceScale priceScale, ScaleStringFormat scaleStringFormat)
		{
			_priceScale = priceScale;
			_scaleStringFormat = scaleStringFormat;
			// The text form is computed once here from the price scale and the format. Both are
			// readonly, so it never goes stale.
			_scaleMode = createScaleMode();
		}

		/// <summary>
		/// Indicates if the scale mode is default, i.e. its string representation is empty
		/// </summary>
		/// <value> <c>true</c> if scale is default; otherwise, <c>false</c>.</value>
		public bool IsDefault
		{
			// Treats a null text and an empty text alike as the default scale.
			get { return string.IsNullOrEmpty(_scaleMode); }
		}

		/// <summary>
		/// Comparer
		/// </summary>
		/// <param name="other">An other.</param>
		public bool Equals(ScaleMode other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// Equality uses the price scale and the format, not the derived text, so it matches
			// GetHashCode, which hashes the same pair.
			return _priceScale == other._priceScale && _scaleStringFormat == other._scaleStringFormat;
		}

		/// <summary>
		/// Hash code
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _priceScale), _scaleStringFormat);
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as ScaleMode);
		}

		/// <summary>
		/// Convert to string.
		/// </summary>
		public override string ToString()
		{
			return _scaleMode;
		}
	}
}
