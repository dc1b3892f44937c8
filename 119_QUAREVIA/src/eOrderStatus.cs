namespace QUAREVIA
{
    /// <summary>
    /// The order status that ICQGOrders.SelectByOrderStatus filters on. No file names a member of
    /// it, so none is declared.
    /// </summary>
    public enum eOrderStatus : int
    {
    }
}
