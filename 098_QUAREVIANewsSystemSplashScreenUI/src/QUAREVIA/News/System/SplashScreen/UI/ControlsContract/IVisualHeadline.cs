namespace QUAREVIA.News.System.SplashScreen.UI.ControlsContract
{
    /// <summary>
    /// A news headline as the splash screen draws it: its time and its text, both already formatted.
    /// </summary>
    public interface IVisualHeadline
    {
        string HeadlineText { get; }

        string TimeText { get; }
    }
}
