/*
 * Shows a tooltip naming the contract under the mouse on the horizontal contract scale. The scale
 * element maps the X coordinate to a contract index. That index is checked against both the
 * scale's notch count and the data manager's contract list. The contract's state then picks which
 * text is shown.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Annotations
{
    public class HorizontalScaleToolTipRule : ToolTipRule
    {
        #region Constructors

        public HorizontalScaleToolTipRule(HorizontalScaleContractChartElement horizontalScaleChartElement,
                                          Int32 priority) : base(priority)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalScaleChartElement, "horizontalScaleChartElement");

            _horizontalScaleChartElement = horizontalScaleChartElement;
        }

        #endregion

        #region Methods
        public override bool ShowToolTip(Point location)
        {
            // Stays false unless a usable contract index is found, which lets the owning element
            // fall through to other rules.
            var shown = false;

            if (Active)
            {
                if (_horizontalScaleChartElement.Extents.Contains(location))
                {
                    var contractIndex = _horizontalScaleChartElement.ToIndex(location.X);

                    // The index must fall inside both the scale's notches and the contract list;
                    // with 4 notches and 6 contracts, index 5 is rejected, and a negative index is
                    // rejected too.
                    if (0 <= contractIndex && contractIndex < _horizontalScaleChartElement.TotalNotchCount &&
                        contractIndex < _horizontalScaleChartElement.DataManager.Contracts.Count)
                    {
                        var contract = _horizontalScaleChartElement.DataManager.Contracts[contractIndex];

                        ToolTipCaption = String.Empty;

                        // Error shows the short name plus the error message, Resolved shows the
                        // full name, and Undefined shows the short name only.
                        switch (contract.State)
                        {
                            case ContractDataState.Error:
                                ToolTipText = String.Format("{0} - {1}", contract.Name, contract.ErrorMessage);
                                break;
                            case ContractDataState.Resolved:
                                ToolTipText = contract.FullName;
                                break;
                            case ContractDataState.Undefined:
                                ToolTipText = contract.Name;
                                break;
                        }

                        shown = true;
                    }
                }
            }

            return shown;
        }

        #endregion

        #region Properties

        internal HorizontalScaleContractChartElement HorizontalScaleChartElement
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _horizontalScaleChartElement; }
        }

        #endregion

        #region Fields

        private readonly HorizontalScaleContractChartElement _horizontalScaleChartElement;

        #endregion
    }
}
