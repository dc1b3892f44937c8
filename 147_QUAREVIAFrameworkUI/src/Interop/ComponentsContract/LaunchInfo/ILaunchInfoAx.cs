namespace QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo
{
    /// <summary>
    /// What a window hands to the windows opened or linked from it: the symbol, the text, the
    /// account, the price and the order in focus.
    /// </summary>
    public interface ILaunchInfoAx
    {
        /// <summary>Free text; usually the full symbol.</summary>
        string Text { get; set; }

        /// <summary>The symbol proposed to the window.</summary>
        string ProposedSymbol { get; set; }

        /// <summary>Gateway id of the account; 0 means no account.</summary>
        int GatewayAccountId { get; set; }

        /// <summary>Price; -2147483648 means no price.</summary>
        double Price { get; set; }

        /// <summary>Client id of the order in focus.</summary>
        string ClientOrderId { get; set; }
    }
}
