namespace QUAREVIA.Framework.UI.Controls.Screen
{
    /// <summary>
    /// Source of the display screens, so window positioning and snapping can be given a
    /// different set of screens than the real ones.
    /// </summary>
    public interface IScreenProvider
    {
        /// <summary>All display screens; the screen working areas bound window placement.</summary>
        System.Windows.Forms.Screen[] AllScreens { get; }
    }
}
