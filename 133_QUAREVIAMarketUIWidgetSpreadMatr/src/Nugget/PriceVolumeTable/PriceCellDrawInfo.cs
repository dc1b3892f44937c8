using System.Drawing;

namespace QUAREVIA.Market.UI.Accessories.Contract
{
    /// <summary>
    /// What one price cell of the spread nugget's price/volume table shows: the texts, the
    /// background and the text brush, worked out once per paint by the cell.
    /// </summary>
    internal sealed class PriceCellDrawInfo
    {
        public PriceCellDrawInfo(string priceText, string labelText, Brush backgroundBrush, Brush textBrush)
        {
            PriceText = priceText;
            LabelText = labelText;
            BackgroundBrush = backgroundBrush;
            TextBrush = textBrush;
        }

        public readonly string PriceText;
        public readonly string LabelText;
        public readonly Brush BackgroundBrush;
        public readonly Brush TextBrush;
    }
}
