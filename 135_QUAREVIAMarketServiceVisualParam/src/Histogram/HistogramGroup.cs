/*
 * Scales histogram bar values, picks bar colors from a HistogramGroup's settings, and stores those
 * settings in a versioned bit archive. CalculateHistogramValue divides a value by the larger
 * magnitude of the data minimum and maximum, so values within those bounds land in -1..1.
 * CalculateHistogramColor then picks the positive or negative color from the sign of that result.
 * Serialize writes the base group, a version byte and then the five settings, and Deserialize
 * reads them back in that same order.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.Histogram
{
	public sealed class HistogramGroup : VisualParametersGroupBase
	{
		private const byte SERIALIZATION_VERSION = 0;

		#region static

		public static double? CalculateHistogramValue(double? value, double? minValue, double? maxValue)
		{
			if (!value.HasValue || !minValue.HasValue || !maxValue.HasValue)
				return null;
			if (DoubleUtility.Compare(value.Value, 0) == 0)
				return 0;
			// Dividing by the larger magnitude keeps the sign: for value -5, min -10 and max 4 the
			// divisor is 10, and the result is -0.5.
			var maxDataValue = Math.Max(Math.Abs(minValue.Value), Math.Abs(maxValue.Value));
			// A divisor at or below double.Epsilon means both bounds are zero, so 0 is returned
			// instead of dividing.
			return maxDataValue <= double.Epsilon ? 0 : value.Value / maxDataValue;
		}

		public static double? CalculateHistogramValue(decimal? value, decimal? minValue, decimal? maxValue)
		{
			if (!value.HasValue || !minValue.HasValue || !maxValue.HasValue)
				return null;
			// The division is done in decimal and only the quotient becomes a double. A zero value
			// needs no shortcut here, because 0 divided by a nonzero divisor is already 0.
			var maxDataValue = Math.Max(Math.Abs(minValue.Value), Math.Abs(maxValue.Value));
			if (maxDataValue == decimal.Zero)
				return 0;
			return (double)(value.Value / maxDataValue);
		}

		public static Color CalculateHistogramColor(double value, HistogramGroup histogramGroup)
		{
			// Only results strictly above double.Epsilon take the positive color; zero and
			// negative results take the negative color.
			return value > double.Epsilon ? histogramGroup.PositiveColor : histogramGroup.NegativeColor;
		}

		public static bool IsHistogramAllowDrawText(HistogramGroup histogramGroup)
		{
			// Text is suppressed only when the group is applied and set to bars only; a null or
			// inactive group allows text.
			return !(VisualParameters.IsGroupApplied(histogramGroup) && histogramGroup.ToShowBarsOnly);
		}

		#endregion

		#region Histogram parameters

		public Color PositiveColor { get; set; }

		public Color NegativeColor { get; set; }

		public HistogramBarsThickness Thickness { get; set; }

		public HistogramAxisLocation AxisLocation { get; set; }

		public bool ToShowBarsOnly { get; set; }

		#endregion

		public override void Serialize(IBitWriter archive)
		{
			base.Serialize(archive);
			// The version byte follows the base data and precedes the fields, because Deserialize
			// reads it to choose the field layout.
			archive.WriteByte(SERIALIZATION_VERSION);
			ArchiveUtils.WriteColor(archive, PositiveColor);
			ArchiveUtils.WriteColor(archive, NegativeColor);
			archive.WriteByte((byte)Thickness);
			archive.WriteByte((byte)AxisLocation);
			archive.WriteBool(ToShowBarsOnly);
		}

		public override void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Deserialize(archive);
			var version = archive.ReadByte();
			switch (version)
			{
				case SERIALIZATION_VERSION:
					deserializeVersion0(archive);
					break;
				default:
					// An unknown version is reported through Verify, and no fields are read.
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(HistogramGroup));
					break;
			}
		}

		public override bool Equals(VisualParametersGroupBase other)
		{
			return Equals(this, other as HistogramGroup);
		}

		#region ICloneable

		public override object Clone()
		{
			return Copy(this);
		}

		#endregion

		private void deserializeVersion0(IBitReader archive)
		{
			PositiveColor = ArchiveUtils.ReadColor(archive);
			NegativeColor = ArchiveUtils.ReadColor(archive);
			Thickness = (HistogramBarsThickness)archive.ReadByte();
			AxisLocation = (HistogramAxisLocation)archive.ReadByte();
			ToShowBarsOnly = archive.ReadBool();
		}
	}
}
