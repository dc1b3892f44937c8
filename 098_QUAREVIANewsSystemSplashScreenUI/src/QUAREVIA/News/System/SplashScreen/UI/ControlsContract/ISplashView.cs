using System.Collections.Generic;

namespace QUAREVIA.News.System.SplashScreen.UI.ControlsContract
{
    /// <summary>
    /// The splash screen's view as its controller drives it: the start-up status, the server, the
    /// version, the copyright year, the news headlines and the advertisement page.
    /// </summary>
    public interface ISplashView
    {
        /// <summary>
        /// How many headlines fit into the view; the model asks for no more.
        /// </summary>
        ushort MaxNumOfHeadlines { get; }

        /// <summary>
        /// Closes the form that holds the view.
        /// </summary>
        void Close();

        /// <summary>
        /// Shows the form that holds the view and brings it to the top.
        /// </summary>
        void Show();

        void ShowCurrentStatus(string statusText);

        /// <summary>
        /// Shows <paramref name="headlines"/>; the first call switches the view to its news layout.
        /// </summary>
        void ShowHeadlines(IEnumerable<IVisualHeadline> headlines);

        void ShowCurrentHost(string hostText);

        void ShowCopyrightYear(int copyrightYear);

        void ShowCurrentZALLABEXVersion(string softwareVersion, string revisionDate);

        void ShowMessageToHoldShift(bool show);

        /// <summary>
        /// Loads the advertisement page from <paramref name="url"/>; the view switches to it once it has loaded.
        /// </summary>
        void ShowAdvertisement(string url);
    }
}
