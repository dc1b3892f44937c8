namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Z (active state) order service of the vertical scales.
	/// </summary>
	public interface IVerticalScaleZOrderService : IScaleZOrderService
	{
	}
}
