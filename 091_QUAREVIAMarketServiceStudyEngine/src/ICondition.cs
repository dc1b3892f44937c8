#region Using Directives


#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// An interface of curve condition.
	/// </summary>
	public interface ICondition : IMarketIndicator<bool?>
	{
		/// <summary>
		/// Gets the condition shape index.
		/// </summary>
		int ShapeIndex { get; }

		/// <summary>
		/// Gets snapshot of all the condition parameters.
		/// </summary>
		/// <returns>Condition parameters snapshot.</returns>
		Parameters GetParametersSnapshot();
	}
}
