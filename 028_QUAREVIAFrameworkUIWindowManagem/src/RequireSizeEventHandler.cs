namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Handler for IRequireSize.RequireSize, carrying RequireSizeEventArgs.
    /// </summary>
    public delegate void RequireSizeEventHandler(object sender, RequireSizeEventArgs e);
}
