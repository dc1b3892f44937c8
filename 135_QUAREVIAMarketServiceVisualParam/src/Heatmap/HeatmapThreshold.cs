using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap {
	/// <summary>
	/// It groups visual parameters that must always be applied to data and define heatmap thresholds.
	/// </summary>
	public sealed class HeatmapThreshold : VisualParametersGroupBase, IMatcher {
		#region Construction

		/// <summary>
		/// Passes true to the base; ActiveState below rejects any value other than true.
		/// </summary>
		public HeatmapThreshold() : base(true) {
		}
		#endregion

		#region Public Methods

		public Color Color { get; set; }

		public HeatmapOperator Operator { get; set; }

		/// <summary>
		/// Accepts only 0..1, the same range heatmap values are checked against in HeatmapMatcher.
		/// </summary>
		public double Percent {
			get { return _percent; }
			set {
				QUAREVIAUtils.VerifyArgumentInRange(value, 0.0, 1.0, "Percent");
				_percent = value;
			}
		}

		/// <summary>
		/// Only a boxed double can match; any other type, including null, gives false.
		/// </summary>
		public bool IsMatch(object valueObject) {
			if (!(valueObject is double))
				return false;
			return isMatch((double)valueObject, Operator, Percent);
		}
		#endregion

		#region Overrides

		public override bool? ActiveState {
			get { return base.ActiveState; }
			set {
// ReSharper disable ConditionIsAlwaysTrueOrFalse
				QUAREVIAUtils.VerifyArgument(value == true, "Heatmap threshold should be always active!");
// ReSharper restore ConditionIsAlwaysTrueOrFalse
				base.ActiveState = value;
			}
		}

		public override void Serialize(IBitWriter archive) {
			base.Serialize(archive);
			archive.WriteByte(_serializationVersion);
			archive.WriteColor(Color);
			// Operator is written as one byte, so enum values must stay within byte range and keep
			// their numbers.
			archive.WriteByte((byte)Operator);
			archive.WriteDouble(Percent);
		}

		public override void Deserialize(IBitReader archive) {
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Deserialize(archive);
			byte serializationVersion = archive.ReadByte();
			if (serializationVersion == _serializationVersion) {
				deserializeVersion0(archive);
			} else {
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
					serializationVersion, typeof (HeatmapThreshold));
			}
		}

		public override bool Equals(VisualParametersGroupBase other) {
			return Equals(this, other as HeatmapThreshold);
		}

		public override object Clone() {
			return Copy(this);
		}
		#endregion

		#region Implementation

		private static bool isMatch(double value, HeatmapOperator valueOperator, double valuePercent) {
			switch (valueOperator) {
				case HeatmapOperator.EqualsTo:
					return DoubleUtility.Compare(value, valuePercent) == 0;
				case HeatmapOperator.GreaterThan:
					return DoubleUtility.Compare(value, valuePercent) > 0;
				case HeatmapOperator.LessThan:
					// LessThan includes equality, so a value equal to Percent matches "less than"
					// but not "greater than".
					return DoubleUtility.Compare(value, valuePercent) <= 0;
				default:
					QUAREVIAUtils.Verify(false, "Not supported operator {0} is provided.", valueOperator);
					return false;
			}
		}

		private void deserializeVersion0(IBitReader archive) {
			Color = archive.ReadColor();
			Operator = (HeatmapOperator)archive.ReadByte();
			// Goes through the Percent setter, so stored values outside 0..1 fail on load.
			Percent = archive.ReadDouble();
		}

		private const byte _serializationVersion = 0x0;

		private double _percent;
		#endregion
	}

	// HeatmapOperator is declared in HeatmapOperator.cs, which is built; this older copy stays out of the build.
#if QUAREVIA_STALE_HEATMAP_OPERATOR
	public enum HeatmapOperator {
		GreaterThan,
		LessThan,
		EqualsTo,
	}
#endif
}
