using System;
using QUAREVIA.News.Domain.DataContract;

namespace QUAREVIA.News.Domain.Data
{
    /// <summary>
    /// A headline as the news service sends it.
    /// </summary>
    public sealed class Headline : IHeadline
    {
        /// <summary>
        /// Creates the headline.
        /// </summary>
        /// <param name="time">Time of the story, in UTC.</param>
        /// <param name="text">Text of the headline.</param>
        public Headline(DateTime time, string text)
        {
            Time = time;
            Text = text;
        }

        /// <summary>
        /// Time of the story, in UTC.
        /// </summary>
        public DateTime Time { get; private set; }

        /// <summary>
        /// Text of the headline.
        /// </summary>
        public string Text { get; private set; }
    }
}
