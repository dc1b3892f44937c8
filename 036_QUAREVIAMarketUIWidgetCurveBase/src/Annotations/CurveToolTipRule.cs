/*
 * Decides whether the mouse point over the curve area should show a tooltip, and if so fills the
 * caption and text from the first curve whose chart-type policy reports a hit. Curves are walked
 * in the order CurveData.SortCurves returns, so the first hit in that order wins. The hit index
 * selects both the curve's value and the contract at the same position in the data manager's
 * contract list.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Curve;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Annotations
{
    public class CurveToolTipRule : ToolTipRule
    {
        #region Constructors

        public CurveToolTipRule(CurveChartElement curveChartElement, Int32 priority) : base(priority)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(curveChartElement, "curveChartElement");

            _curveChartElement = curveChartElement;
        }

        #endregion

        #region Methods
        public override bool ShowToolTip(Point location)
        {
            if (Active)
            {
                if (_curveChartElement.Extents.Contains(location))
                {
                    foreach (var curve in CurveData.SortCurves(_curveChartElement.DataManager.Curves))
                    {
                        var chartType = _curveChartElement.ChartTypePolicyProvider.GetPolicy(curve.ChartType);

                        int index;
                        // The index from HitTest is used for both curve.Values and
                        // DataManager.Contracts, so curve values and contracts must line up by
                        // position.
                        if (chartType.HitTest(location, curve, out index))
                        {
                            var point = curve.Values[index];
                            var contract = _curveChartElement.DataManager.Contracts[index];

                            ToolTipCaption = String.Empty;

                            // The text has three lines: the host's point label (empty when no host
                            // UI service is found), the curve label, then the chart type's
                            // formatted value for that contract.
                            ToolTipText = String.Format("{0}\n{1}\n{2}", getCurvePointLabel(contract.ContractId, curve.Id),
                                curve.Label, chartType.FormatValues(contract.ContractId, point));

                            return true;
                        }

                    }
                }
            }

            // False when the rule is inactive, the point is outside the extents, or no curve is
            // hit, so the owning element can try lower-priority rules.
            return false;
        }

        private string getCurvePointLabel(int contractId, int curveId)
        {
            // When no host UI service is registered the label is empty instead of failing.
            var hostUIServices = _curveChartElement.GetService<IHostUIServices>();
            if (hostUIServices == null)
            {
                return string.Empty;
            }

            return hostUIServices.UpdatePointLabel(contractId, curveId);
        }
        #endregion

        #region Properties

        internal CurveChartElement CurveChartElement
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _curveChartElement; }
        }

        #endregion

        #region Fields

        private readonly CurveChartElement _curveChartElement;

        #endregion
    }
}
