namespace QUAREVIA
{
    /// <summary>
    /// The order type that ICQGOrders.SelectByOrderType filters on. No file names a member of it,
    /// so none is declared.
    /// </summary>
    public enum eOrderType : int
    {
    }
}
