using System.Collections.Generic;
using System.Globalization;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.Client.Controller
{
    /// <summary>
    /// Turns headlines into the text the splash screen draws: the time, moved from UTC into the
    /// client's time zone, as hours and minutes, and the headline text.
    /// </summary>
    public sealed class HeadlineConverter
    {
        private const string TIME_FORMAT = "HH:mm";

        private int _timeZoneOffset;

        /// <summary>
        /// Sets the offset of the client's time zone from UTC, in minutes (e.g. -300 for UTC-5),
        /// for the headlines converted from now on.
        /// </summary>
        public void SetTimeZoneOffset(int timeZoneOffset)
        {
            _timeZoneOffset = timeZoneOffset;
        }

        /// <summary>
        /// Converts <paramref name="headlines"/>, keeping their order.
        /// </summary>
        public IEnumerable<IVisualHeadline> ConvertHeadlines(IEnumerable<IHeadline> headlines)
        {
            var visualHeadlines = new List<IVisualHeadline>();
            foreach (IHeadline headline in Guard.ArgumentNotNull(headlines, "headlines"))
            {
                string timeText = headline.Time.AddMinutes(_timeZoneOffset).ToString(TIME_FORMAT, CultureInfo.InvariantCulture);
                visualHeadlines.Add(new VisualHeadline(timeText, headline.Text));
            }

            return visualHeadlines;
        }
    }
}
