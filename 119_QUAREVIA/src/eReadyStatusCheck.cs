namespace QUAREVIA
{
    /// <summary>
    /// How the component checks readiness, as CQGCELConfiguration.ReadyStatusCheck holds it. No
    /// file names a member of it, so none is declared.
    /// </summary>
    public enum eReadyStatusCheck : int
    {
    }
}
