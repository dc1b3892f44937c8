/*
 * A scale descriptor with no measurement unit whose Format returns an empty string for every
 * value, so any scale that uses it shows blank value text.
 */
using QUAREVIA.Framework.UI.Charting.DataRepresentations;

namespace QUAREVIA.Market.UI.Widget.CurveBase.DataRepresentations
{
    using Com = QUAREVIA.Market.UI.Widget.CurveBase.Com;
    using Man = QUAREVIA.Market.UI.Widget.CurveBase.Manager;

    public class EmptyScaleDescriptor : GenericScaleDescriptor
    {
        public EmptyScaleDescriptor()
            : base(string.Empty)
        {
        }

        public override string Format(double value)
        {
            return string.Empty;
        }
    }
}
