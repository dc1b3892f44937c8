/*
 * Delegate for the RenderMetricsReported event of a measure instrument.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
    public delegate void RenderMetricsReportedEventHandler(object sender, RenderMetricsReportedEventArgs args); 
}
