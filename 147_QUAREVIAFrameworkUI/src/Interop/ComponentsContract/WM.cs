namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// Window messages the Ax windows react to.
    /// </summary>
    public enum WM
    {
        /// <summary>The window is activated or deactivated.</summary>
        ACTIVATE = 0x0006
    }
}
