namespace QUAREVIA.Framework.UI.Controls.ScrollBar
{
    /// <summary>Horizontal <see cref="ScrollBar"/>.</summary>
    public class HScrollBar : ScrollBar
    {
        /// <summary>
        /// Makes every shared length use the X axis and every thickness use the Y axis.
        /// </summary>
        protected override bool IsHorizontal
        {
            get { return true; }
        }
    }
}
