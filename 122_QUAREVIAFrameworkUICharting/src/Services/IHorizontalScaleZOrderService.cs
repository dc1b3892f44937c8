namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Z (active state) order service of the horizontal scales.
	/// </summary>
	public interface IHorizontalScaleZOrderService : IScaleZOrderService
	{
	}
}
