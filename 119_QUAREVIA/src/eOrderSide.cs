namespace QUAREVIA
{
    /// <summary>
    /// The side of an order, as ICQGOrders.SelectBySide and ICQGFill.get_Side use it. No file names
    /// a member of it, so none is declared.
    /// </summary>
    public enum eOrderSide : int
    {
    }
}
