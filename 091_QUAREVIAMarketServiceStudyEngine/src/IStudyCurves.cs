#region Using Directives


#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Represents indicators collection for study subgraph.
	/// </summary>
	public interface IStudyCurves : IMarketIndicators<IStudyCurve>
	{
		/// <summary>
		/// Gets the curve by tag.
		/// </summary>
		/// <param name="tag">The tag.</param>
		/// <returns>study output curve</returns>
		IStudyCurve GetCurveByTag(string tag);
	}
}
