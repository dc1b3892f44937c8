namespace QUAREVIA
{
    /// <summary>
    /// The property selector that ICQGOrders.SelectByProperty takes. No file names a member of it,
    /// so none is declared; a caller passes the number the COM side expects.
    /// </summary>
    public enum eOrderProperty : int
    {
    }
}
