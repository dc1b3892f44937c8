using System.Drawing;

namespace QUAREVIA.Market.UI.Accessories.Contract
{
    /// <summary>
    /// What one price cell of the spread nugget's price/volume table shows: the texts, the
    /// background and the text colour, worked out once per paint by the cell. Colours, not
    /// brushes, are kept: the drawing objects hand out one shared brush.
    /// </summary>
    internal sealed class PriceCellDrawInfo
    {
        public PriceCellDrawInfo(string priceText, string labelText, Color backColor, Color textColor)
        {
            PriceText = priceText;
            LabelText = labelText;
            BackColor = backColor;
            TextColor = textColor;
        }

        public readonly string PriceText;
        public readonly string LabelText;
        public readonly Color BackColor;
        public readonly Color TextColor;
    }
}
