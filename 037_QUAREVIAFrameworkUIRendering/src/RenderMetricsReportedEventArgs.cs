using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Data of <see cref="IRenderMeasureInstrument.RenderMetricsReported"/>.
	/// </summary>
	public class RenderMetricsReportedEventArgs : EventArgs
	{
	}
}
