/*
 * Label styles for contracts: three date lengths or the contract itself.
 */
#region Using

#endregion

namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    public enum ContractLabelType
    {
        LongDate,
        Date,
        ShortDate,
        Contract
    }
}
