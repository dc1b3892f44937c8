/*
 * Carries one trade side's aggregation settings, the overfill setting and the leg array, both
 * fixed at construction and read back through the interface members.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;

namespace QUAREVIA.Trading.Parameters.COMWrappers;

internal sealed class AggregationModelSideParametersCOM(
	AggregationOverfillManagement overfillManagement, AggregationLeg[] legs) : IAggregationModelSideParameters
{
	private readonly AggregationLeg[] _legs = QUAREVIAUtils.EnsureArgumentNotNull(legs, "legs");
	private readonly AggregationOverfillManagement _overfillManagement = overfillManagement;

	#region IAggregationModelSideParameters Members

	public AggregationOverfillManagement OverfillManagement => _overfillManagement;

	/// <summary>
	/// Assigns the stored array reference to the caller's variable rather than copying it, so edits
	/// to the returned elements change this object's legs.
	/// </summary>
	public void FillLegs(ref AggregationLeg[] legs) => legs = _legs;

	#endregion
}
