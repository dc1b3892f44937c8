#region Using Directives


#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// An interface of study output.
	/// </summary>
	public interface IStudyOutput : IMarketIndicator<FormattedExpressionData?>
	{
		/// <summary>
		/// Gets a value indicating whether this output is visible or not.
		/// </summary>
		bool IsVisible { get; }
		/// <summary>
		/// Gets a value indicating whether this output can be visible or not.
		/// </summary>
		bool CanBeVisible { get; }
	}
}
