using System;

namespace QUAREVIA.News.Domain.DataContract
{
    /// <summary>
    /// A news headline as the news service delivers it; the splash screen converts it for display.
    /// </summary>
    public interface IHeadline
    {
        /// <summary>
        /// Time of the story, in UTC.
        /// </summary>
        DateTime Time { get; }

        /// <summary>
        /// Text of the headline.
        /// </summary>
        string Text { get; }
    }
}
