/*
 * Normalizes raw values into a 0..1 heatmap value and picks the threshold of a group that such a
 * value falls into. The constructor splits the group's thresholds by operator and sorts them once,
 * so a matcher reflects the thresholds present when it was built. Match checks equality thresholds
 * first, in group order, then resolves a greater-than and less-than pair by their order in the
 * group.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap {
	public sealed class HeatmapMatcher {
		#region Construction and Destruction

		public HeatmapMatcher(HeatmapGroup group) {
			_group = QUAREVIAUtils.EnsureArgumentNotNull(group, "group");
			splitAndSortThresholds();
		}

		#endregion

		#region Public Methods

		public static double? CalculateHeatmapValue(double? value, double? minValue, double? maxValue) {
			if (value == null || minValue == null || maxValue == null) {
				return null;
			} else {
				double totalDifference = maxValue.Value - minValue.Value;
				// Example: value 15 with range 10..20 gives (15 - 10) / 10 = 0.5. A difference at
				// or below double.Epsilon, which includes an empty or reversed range, gives 1. The
				// result is not clamped, so a value outside the range gives a result outside 0..1.
				return totalDifference <= double.Epsilon ? 1D : (value.Value - minValue.Value) / totalDifference;
			}
		}

		public static double? CalculateHeatmapValue(decimal? value, decimal? minValue, decimal? maxValue) {
			if (value == null || minValue == null || maxValue == null) {
				return null;
			} else {
				decimal totalDifference = maxValue.Value - minValue.Value;
				// Only a difference of exactly zero gives 1 here.
				return totalDifference == decimal.Zero ? 1D : (double)((value.Value - minValue.Value)/totalDifference);
			}
		}

		/// <summary>
		/// Finds a threshold whose conditions match provided value.
		/// </summary>
		/// <returns>First found threshold or null if the provided value does not match any threshold. </returns>
		public HeatmapThreshold Match(double? heatmapValue) {
			if (heatmapValue == null || _group.Thresholds.Count == 0) {
				return null;
			}

			double value = heatmapValue.Value;
			// An unclamped result from CalculateHeatmapValue for an out-of-range input fails this
			// check.
			QUAREVIAUtils.VerifyArgumentInRange(value, 0.0, 1.0, "Provided value does not lie within 0 - 1 range.");
			foreach (HeatmapThreshold threshold in _equalsToThresholds) {
				if (threshold.IsMatch(value)) {
					return threshold;
				}
			}

			HeatmapThreshold greaterThreshold = null;
			foreach (HeatmapThreshold threshold in _greaterThanThresholds) {
				if (threshold.IsMatch(value)) {
					greaterThreshold = threshold;
					break;
				}
			}

			HeatmapThreshold lessThreshold = null;
			foreach (HeatmapThreshold threshold in _lessThanThresholds) {
				if (threshold.IsMatch(value)) {
					lessThreshold = threshold;
					break;
				}
			}

			if (greaterThreshold != null && lessThreshold != null) {
				int greaterIndex = _group.Thresholds.IndexOf(greaterThreshold);
				int lessIndex = _group.Thresholds.IndexOf(lessThreshold);
				// Example: thresholds in group order GreaterThan 0.2 then LessThan 0.7, value 0.5;
				// both match, and the GreaterThan one wins because its index 0 is lower.
				return greaterIndex < lessIndex ? greaterThreshold : lessThreshold;
			} else if (greaterThreshold != null) {
				return greaterThreshold;
			} else {
				return lessThreshold != null ? lessThreshold : null;
			}
		}

		#endregion

		#region Implementation

		private void splitAndSortThresholds() {
			_greaterThanThresholds = new List<HeatmapThreshold>();
			_lessThanThresholds = new List<HeatmapThreshold>();
			_equalsToThresholds = new List<HeatmapThreshold>();
			foreach (HeatmapThreshold threshold in _group.Thresholds) {
				switch (threshold.Operator) {
					case HeatmapOperator.GreaterThan:
						_greaterThanThresholds.Add(threshold);
						break;
					case HeatmapOperator.LessThan:
						_lessThanThresholds.Add(threshold);
						break;
					case HeatmapOperator.EqualsTo:
						_equalsToThresholds.Add(threshold);
						break;
					default:
						QUAREVIAUtils.Verify(false, "Not supported threshold operator {0} is provided.", threshold.Operator);
						break;
				}
			}
			_greaterThanThresholds.Sort((t1, t2) => {
				// Descending by Percent, so the first match is the closest bound below the value:
				// with GreaterThan 0.8 and 0.5, the value 0.9 matches 0.8 and 0.6 matches 0.5.
				int res = t2.Percent.CompareTo(t1.Percent);
				return res != 0 ? res : _group.Thresholds.IndexOfReference(t1).CompareTo(_group.Thresholds.IndexOfReference(t2));
			});
			_lessThanThresholds.Sort((t1, t2) => {
				// Ascending, so the first match is the smallest Percent at or above the value.
				int res = t1.Percent.CompareTo(t2.Percent);
				return res != 0 ? res : _group.Thresholds.IndexOfReference(t1).CompareTo(_group.Thresholds.IndexOfReference(t2));
			});
		}

		private List<HeatmapThreshold> _greaterThanThresholds;
		private List<HeatmapThreshold> _lessThanThresholds;
		private List<HeatmapThreshold> _equalsToThresholds;
		private readonly HeatmapGroup _group;

		#endregion
	}
}
