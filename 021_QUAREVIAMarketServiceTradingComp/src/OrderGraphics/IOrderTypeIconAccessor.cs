using System.Drawing;

namespace QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics
{
    /// <summary>
    /// Returns an icon of desired size.
    /// </summary>
    public interface IOrderTypeIconAccessor
    {
        /// <summary>
        /// Returns an icon of desired size.
        /// </summary>
        /// <param name="size">Size of the icon.</param>
        /// <returns>Icon of desired size.</returns>
        Image GetIconBySize(Size size);
    }
}
