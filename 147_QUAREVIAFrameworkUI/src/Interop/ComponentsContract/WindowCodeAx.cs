namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// Kind of a host window a component asks the host to open.
    /// </summary>
    public enum WindowCodeAx
    {
        /// <summary>The heat map widget window.</summary>
        HeatMapWindow,

        /// <summary>The news headline window.</summary>
        NewsHeadlineWindow
    }
}
