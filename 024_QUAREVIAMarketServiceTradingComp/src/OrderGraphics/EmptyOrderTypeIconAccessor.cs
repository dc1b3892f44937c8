using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System.Drawing;

namespace QUAREVIA.Market.Service.TradingComponents.OrderGraphics
{
    /// <summary>
    /// Contains no icons.
    /// </summary>
    public sealed class EmptyOrderTypeIconAccessor : IOrderTypeIconAccessor
    {
        /// <summary>
        /// Returns null.
        /// </summary>
        public Image GetIconBySize(Size size)
        {
            return null;
        }
    }
}
