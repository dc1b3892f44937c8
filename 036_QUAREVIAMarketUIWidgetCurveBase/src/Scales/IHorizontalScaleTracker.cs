/*
 * Internal horizontal-scale service that extends the notch services with conversion between scale
 * values and integer indices through ToIndex and FromIndex. It gives the visible range both as
 * indices and as actual values, along with notch width and count figures and whether labels are
 * displayed.
 */
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
    internal interface IHorizontalScaleTracker: IHorizontalNotchesService, IScaleNotchesProvider
    {
        int ToIndex(double value);

        double FromIndex(int index);

        Range<int> VisibleIndexRange
        {
            get;
        }

        /// <summary>
        /// Visible range in actual values
        /// </summary>
        Range<double> VisibleRange
        {
            get;
        }

        double NotchWidth { get; }

        double TotalNotchWidth
        {
            get;
        }

        int TotalNotchCount
        {
            get;
        }

        double ScaledNotchWidth
        {
            get;
        }

        bool DisplayLabels
        {
            get;
        }
    }
}
