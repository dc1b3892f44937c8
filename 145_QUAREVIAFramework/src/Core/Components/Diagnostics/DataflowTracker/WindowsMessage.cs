namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    /// <summary>
    /// Windows message codes the painting measurements look for.
    /// </summary>
    public static class WindowsMessage
    {
        /// <summary>WM_PAINT.</summary>
        public const int WM_PAINT = 0x000F;

        /// <summary>WM_ERASEBKGND.</summary>
        public const int WM_ERASEBKGND = 0x0014;
    }
}
