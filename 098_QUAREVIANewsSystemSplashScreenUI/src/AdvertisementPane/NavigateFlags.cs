namespace QUAREVIA.News.System.SplashScreen.UI.Controls.AdvertisementPane
{
    /// <summary>
    /// Values of <see cref="BeforeNavigateEventArgs.Flags"/> (the browser's BrowserNavConstants).
    /// </summary>
    public static class NavigateFlags
    {
        /// <summary>
        /// navOpenInNewWindow: the navigation would open a new window.
        /// </summary>
        public const int NewWindow = 1;
    }
}
