using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;

namespace QUAREVIA.News.System.SplashScreen.Client.Controller
{
    /// <summary>
    /// A headline formatted for the splash screen.
    /// </summary>
    public sealed class VisualHeadline : IVisualHeadline
    {
        /// <summary>
        /// Creates the headline.
        /// </summary>
        /// <param name="timeText">The formatted time.</param>
        /// <param name="headlineText">The text.</param>
        public VisualHeadline(string timeText, string headlineText)
        {
            TimeText = timeText;
            HeadlineText = headlineText;
        }

        /// <summary>
        /// The text.
        /// </summary>
        public string HeadlineText { get; private set; }

        /// <summary>
        /// The formatted time.
        /// </summary>
        public string TimeText { get; private set; }
    }
}
