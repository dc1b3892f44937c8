/*
 * Draws each curve's contracts as candlesticks: a filled body between open and last, and a thin
 * line from high to low at the contract's major notch. It also finds the bar under a point and
 * turns a bar into value text. Draw and HitTest both get the bar's horizontal span from
 * getBarXRange, so a click matches the drawn body horizontally. Vertically, hit testing accepts
 * the whole high-to-low span. FormatValues and GetValueBoxData produce Open, High, Low and Last
 * text using the contract's scale descriptor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.DataRepresentations;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Curve
{
    public class CandleChartPolicy : ChartTypePolicy
    {
        public CandleChartPolicy(ICustomServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        public override void Draw(ILayer layer, CurveData curve, Int32 startIndex, Int32 endIndex)
        {
            // Contracts marked as selected are painted in this color instead of any color of their
            // own.
            Color selectedContractsColor = DefaultRenderProperties.GetProperty<Color>(RenderProperty.PerimeterColor);
            // The loop stops at endIndex or at the number of major notches, whichever comes first,
            // since every drawn bar needs GetMajorNotch.
            for (int count = HorizontalNotchesService.MajorNotches.Count, index = startIndex; index < endIndex && index < count; ++index)
            {
                OHLL value = curve.Values[index];
                if (value.IsValidBar)
                {
                    QUAREVIA.Framework.UI.Charting.Scales.Range<double> barXRange = getBarXRange(curve, index);
                    // Bars wider than one notch are skipped. With a notch width of 1, halfWidth is
                    // raised to 1 and the bar is 2 wide, so nothing is drawn at that zoom.
                    if (HorizontalScaleTracker.ScaledNotchWidth < barXRange.Right - barXRange.Left)
                        continue;
                    CurvePointColor colors = curve.Colors[index];
                    // Unselected contracts use the point color, else the segment color, else the
                    // curve's own color.
                    Color color1 = !DataManager.Contracts[index].Selected ? (colors.Point ?? colors.Segment ?? curve.Color) : selectedContractsColor;
                    layer.FillColor(color1);
                    layer.LineColor(color1);
                    double y1 = Math.Round(VerticalScale.ConvertBarrelsToPoints(value.Open));
                    double y2 = Math.Round(VerticalScale.ConvertBarrelsToPoints(value.High));
                    double y3 = Math.Round(VerticalScale.ConvertBarrelsToPoints(value.Low));
                    double lastY = Math.Round(VerticalScale.ConvertBarrelsToPoints(value.Last));
                    // The body runs from the higher to the lower of open and last, so rising and
                    // falling bars both get a non-negative height; open equal to last gives height
                    // zero.
                    layer.FillRectangle(barXRange.Left, Math.Min(lastY, y1), barXRange.Right - barXRange.Left, Math.Abs(lastY - y1));
                    double majorNotch = HorizontalNotchesService.GetMajorNotch(index);
                    // The high-low line runs through the notch center, the same x the body is
                    // centered on.
                    layer.DrawLine(majorNotch, y2, majorNotch, y3);
                }
            }
        }

        /// <summary>
        /// Yields at most one contract, the one HitTest finds.
        /// </summary>
        public override IEnumerable<int> HitTestContracts(Point point, CurveData curve)
        {
            int index;
            if (HitTest(point, curve, out index))
                yield return index;
        }

        public override bool HitTest(Point point, CurveData curve, out int index)
        {
            // Only visible contracts are tested, so a click cannot select a bar scrolled out of
            // view.
            QUAREVIA.Framework.UI.Charting.Scales.Range<int> indexRange = HorizontalScaleTracker.VisibleIndexRange;
            int left = Math.Max(0, indexRange.Left);
            int right = Math.Min(DataManager.Contracts.Count - 1, indexRange.Right);
            // The bound is inclusive, so right is capped at the last contract index even when the
            // visible range reaches further.
            for (index = left; index <= right; ++index)
            {
                OHLL value = curve.Values[index];
                if (value.IsValidBar)
                {
                    QUAREVIA.Framework.UI.Charting.Scales.Range<double> barXrange = getBarXRange(curve, index);
                    if (barXrange.Contains(point.X))
                    {
                        // The vertical hit area spans Max to Min, the whole high-low line, while
                        // the horizontal area is only the body width.
                        QUAREVIA.Framework.UI.Charting.Scales.Range<double> barYRange = new QUAREVIA.Framework.UI.Charting.Scales.Range<double>(VerticalScale.ConvertBarrelsToPoints(value.Max), VerticalScale.ConvertBarrelsToPoints(value.Min));
                        // The first bar whose area holds the point wins and index is left on it;
                        // on failure the loop leaves index one past right.
                        if (barYRange.Contains(point.Y))
                            return true;
                    }
                }
            }
            return false;
        }
        public override string FormatValues(int contractId, OHLL values)
        {
            // An invalid bar yields an empty string instead of formatted values.
            if (!values.IsValidBar)
                return String.Empty;
            ScaleDescriptor scaleDescriptor = CurveType.GetScaleDescriptor(contractId);
            // Four lines joined by "\n", each a label, a tab and the formatted value.
            return String.Concat("Open \t" + scaleDescriptor.Format(values.Open), "\nHigh \t" + scaleDescriptor.Format(values.High), "\nLow  \t" + scaleDescriptor.Format(values.Low), "\nLast \t" + scaleDescriptor.Format(values.Last));
        }

        public override IEnumerable<ValueBoxLine> GetValueBoxData(int contractIndex)
        {
            var lines = new List<ValueBoxLine>();
            Color labelColor = DefaultRenderProperties.GetProperty<Color>(RenderProperty.LabelColor);
            ScaleDescriptor scaleDescriptor = CurveType.GetScaleDescriptor(DataManager.Contracts[contractIndex].ContractId);
            // Only the first label-visible curve in sorted order supplies lines. If its bar at
            // this contract is invalid, the list stays empty rather than trying the next curve.
            foreach (CurveData curve in CurveData.SortCurves(DataManager.Curves))
            {
                if (curve.IsLabelVisible)
                {
                    OHLL value = curve.Values[contractIndex];
                    if (!value.IsValidBar)
                        break;
                    lines.Add(new ValueBoxLine("Open", scaleDescriptor.Format(value.Open), labelColor));
                    lines.Add(new ValueBoxLine("High", scaleDescriptor.Format(value.High), labelColor));
                    lines.Add(new ValueBoxLine("Low", scaleDescriptor.Format(value.Low), labelColor));
                    lines.Add(new ValueBoxLine("Last", scaleDescriptor.Format(value.Last), labelColor));
                    break;
                }
            }
            return lines;
        }

        private QUAREVIA.Framework.UI.Charting.Scales.Range<double> getBarXRange(CurveData curve, int index)
        {
            // Bar width is half a notch, capped by the curve's width. For example, Width 10 and
            // notch width 12 give min(10, 6) / 2 = 3, so the bar spans notch ±3. Integer division
            // can give 0, which is raised to 1.
            int unclampedHalfWidth = Math.Min(curve.Width, (int)HorizontalScaleTracker.ScaledNotchWidth / 2) / 2;
            int halfWidth = Math.Max(1, unclampedHalfWidth);
            double majorNotch = HorizontalNotchesService.GetMajorNotch(index);
            return new QUAREVIA.Framework.UI.Charting.Scales.Range<double>(majorNotch - halfWidth, majorNotch + halfWidth);
        }
    }
}
