namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OpenCloseType
    {
        /// <summary>
        /// NotUsed is the default value of this enum.
        /// </summary>
        NotUsed,
        Optional,
        Required,

        /// <summary>
        /// Orders open positions; the default of a root without settings (024 ContractRootSettingsProvider, 072).
        /// </summary>
        Open,

        /// <summary>Close (128 OrdPosTrkUtility).</summary>
        Close,

        /// <summary>None (128 OrdPosTrkUtility).</summary>
        None,

        /// <summary>Average-cost open/close tracking (032 OrderPropertiesManager.GetPreferredOrderFillEffect).</summary>
        AverageCost,
    }
}
