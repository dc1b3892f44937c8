namespace QUAREVIA
{
    /// <summary>
    /// The answer an IsReady handler gives back through its out parameter. No file names a member
    /// of it, so none is declared; a handler returns the number the COM side expects.
    /// </summary>
    public enum eReadyStatus : int
    {
    }
}
