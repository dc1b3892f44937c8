using QUAREVIA.Framework.UI.Charting.Scales;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Composite interface of horizontal scaling service.
	/// </summary>
	public interface IHorizontalScalingService : IScalingService
  {
    /// <summary>Zooms specified scale to the specified number of objects to display.</summary>
    /// <param name="scale">A scale to apply zooming.</param>
    /// <param name="objectsToDisplay">A number of objects to display within the given scale viewport.</param>
    void ZoomTo (Scale scale, int objectsToDisplay);
  }
}
