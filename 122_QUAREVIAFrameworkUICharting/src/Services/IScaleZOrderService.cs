using Scale = QUAREVIA.Framework.UI.Charting.Scales.Scale;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Provides scales Z (active state) order service.
	/// </summary>
	public interface IScaleZOrderService
  {
    /// <summary>
    /// Gets or sets an active scale.
    /// </summary>
    Scale ActiveScale { get; set; }
    /// <summary>
    /// Occurs when an active scale is changed.
    /// </summary>
    event System.EventHandler ActiveScaleChanged;
  }
}
