/*
 * Holds the current CurveType, raising CurveTypeChanged when it changes, and supplies scale
 * descriptors overall or for one contract id.
 */
using System;

using QUAREVIA.Framework.UI.Charting.DataRepresentations;

using QUAREVIA.Market.UI.Widget.CurveBase.Manager;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{

    public interface ICurveTypeService
    {
        event EventHandler CurveTypeChanged;

		CurveType CurveType { get; set; }

        ScaleDescriptor GetScaleDescriptor();

        ScaleDescriptor GetScaleDescriptor(int contractId);

        void SetPriceScale(int contractId);
    }
}
