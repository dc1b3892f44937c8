namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Scaling service of the vertical axis: the chart element that owns the vertical scale pans and
	/// zooms it through this service.
	/// </summary>
	public interface IVerticalScalingService : IScalingService
	{
	}
}
