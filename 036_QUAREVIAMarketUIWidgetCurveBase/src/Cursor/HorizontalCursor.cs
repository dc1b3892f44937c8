/*
 * A horizontal cursor placed by a freely settable value on the vertical scale.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    public class HorizontalCursor : CursorBase
    {
        public HorizontalCursor(double value)
        {
            _value = value;
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private double _value;
    }
}
