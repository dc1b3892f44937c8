namespace QUAREVIA.Framework.UI.Controls.Screen
{
    /// <summary>
    /// The real screens, as reported by <see cref="System.Windows.Forms.Screen.AllScreens"/>
    /// (read afresh on every call, so screens plugged in later are seen).
    /// </summary>
    public sealed class ScreenProvider : IScreenProvider
    {
        private static readonly ScreenProvider _instance = new ScreenProvider();

        private ScreenProvider()
        {
        }

        /// <summary>The shared instance.</summary>
        public static ScreenProvider Instance
        {
            get { return _instance; }
        }

        public System.Windows.Forms.Screen[] AllScreens
        {
            get { return System.Windows.Forms.Screen.AllScreens; }
        }
    }
}
