namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// What the host does with the other windows of the same kind when a component asks it to open one.
    /// </summary>
    public enum UpdateWindowModeAx
    {
        /// <summary>Windows opened after the request was sent are kept.</summary>
        DontCloseIfYoungerThanMessage,

        /// <summary>The other windows of the kind are closed.</summary>
        DestroyOthers
    }
}
