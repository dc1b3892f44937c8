namespace QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager
{
    /// <summary>
    /// The host's trading context (the account a group of linked windows trades) as it hands it to
    /// a window. The object also implements
    /// <see cref="QUAREVIA.Framework.Service.TradingContextManagerContract.ITradingContextManager"/>,
    /// through which the windows read and set the account.
    /// </summary>
    public interface ITradingContextManagerAx
    {
    }
}
