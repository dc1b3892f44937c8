using System.ComponentModel;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Charting.Services
{
  /// <summary>
  /// Interface defining general methods of the <see cref="Widgets.ChartControl">control</see>.
  /// </summary>
	public interface IChartControlService
  {
    /// <summary>
    /// Gets services for synchronous calling callback methods.
	/// This service is used by asynchronous services. 
	/// For example, this service is using for asynchronous changing <see cref="QUAREVIA.Framework.UI.Charting.Element.ScalesElement.MajorNotchGap">major notch gap</see>
	/// on <see cref="QUAREVIA.Framework.UI.Charting.ChartControl">chart control</see> resize.
    /// </summary>
    ISynchronizeInvoke SynchronizeInvoke { get; }
    /// <summary>
    /// Gets chart control physical size of the client area.
    /// </summary>
    Rectangle ChartExtents { get; }
  }
}
