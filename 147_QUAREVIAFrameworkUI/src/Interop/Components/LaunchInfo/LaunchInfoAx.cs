using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;

namespace QUAREVIA.Framework.Interop.Components.LaunchInfo
{
    /// <summary>
    /// A launch info the window keeps itself: an empty one (no symbol, no account, no price) or a
    /// copy of the host's.
    /// </summary>
    public sealed class LaunchInfoAx : ILaunchInfoAx
    {
        /// <summary>
        /// The price of a launch info without price.
        /// </summary>
        private const double NO_PRICE = -2147483648.0;

        /// <summary>
        /// Creates an empty launch info.
        /// </summary>
        public LaunchInfoAx()
        {
            Text = string.Empty;
            ProposedSymbol = string.Empty;
            ClientOrderId = string.Empty;
            Price = NO_PRICE;
        }

        /// <summary>
        /// Copies <paramref name="launchInfo"/>.
        /// </summary>
        public LaunchInfoAx(ILaunchInfoAx launchInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(launchInfo, "launchInfo");
            Text = launchInfo.Text;
            ProposedSymbol = launchInfo.ProposedSymbol;
            GatewayAccountId = launchInfo.GatewayAccountId;
            Price = launchInfo.Price;
            ClientOrderId = launchInfo.ClientOrderId;
        }

        /// <inheritdoc />
        public string Text { get; set; }

        /// <inheritdoc />
        public string ProposedSymbol { get; set; }

        /// <inheritdoc />
        public int GatewayAccountId { get; set; }

        /// <inheritdoc />
        public double Price { get; set; }

        /// <inheritdoc />
        public string ClientOrderId { get; set; }

        /// <summary>
        /// Sets the symbol as the proposed symbol and as the text.
        /// </summary>
        public void SetSymbolInLaunchInfo(string symbol)
        {
            ProposedSymbol = symbol;
            Text = symbol;
        }
    }
}
