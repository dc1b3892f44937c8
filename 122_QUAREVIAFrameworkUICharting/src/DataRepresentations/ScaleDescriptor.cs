/*
 * Describes a chart scale by its measurement unit and formats values for it. The unit and the
 * exact runtime type together decide equality. GenericScaleDescriptor formats with up to five
 * significant digits.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.DataRepresentations
{
	public abstract class ScaleDescriptor : IValueFormatter
	{
		public readonly string MeasurementUnit;

		#region IValueFormatter Members

		public abstract string Format(double value);

		#endregion

		public enum Alignment
		{
			Center,
			Bottom
		}

		Alignment _alignment = Alignment.Center;
		public Alignment ScaleAlignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}

		/// <summary>
		/// The unit is stored upper-cased, so "kg" and "KG" both become "KG" and compare equal. A
		/// null or empty unit becomes string.Empty, which keeps GetHashCode from failing.
		/// </summary>
		public ScaleDescriptor(string measurementUnit)
		{
			if (!string.IsNullOrEmpty(measurementUnit))
				MeasurementUnit = measurementUnit.ToUpperInvariant();
			else
				MeasurementUnit = string.Empty;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			// The exact runtime types must match, so descriptors of two different subclasses are
			// never equal, even with the same unit.
			if (obj.GetType() != GetType())
				return false;
			if ((obj as ScaleDescriptor).MeasurementUnit != this.MeasurementUnit)
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			return MeasurementUnit.GetHashCode();
		}
	}

	public class GenericScaleDescriptor : ScaleDescriptor
	{
		private const string DISPLAY_FORMAT = "g5";

		public GenericScaleDescriptor(string measurementUnit)
			: base(measurementUnit)
		{
		}

		public override string Format(double value)
		{
			// "g5" keeps at most five significant digits, so 3.14159 gives "3.1416". A null
			// provider means the current culture's formatting.
			return value.ToString(DISPLAY_FORMAT, null);
		}
	}
}
