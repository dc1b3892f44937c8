/*
 * Bar thickness choices for histograms, byte-backed, ordered thin to thick.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract.Histogram
{
    public enum HistogramBarsThickness : byte
    {
        Thin,
        Medium,
        Thick
    }
}
