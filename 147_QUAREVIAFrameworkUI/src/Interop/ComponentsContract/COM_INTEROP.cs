namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// Window message numbers the Ax windows compare in their <c>WndProc</c>.
    /// </summary>
    public static class COM_INTEROP
    {
        /// <summary>A window is about to be shown or hidden.</summary>
        public const int WM_SHOWWINDOW = 0x0018;
    }
}
