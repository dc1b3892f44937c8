using System;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Arguments of an event telling that the title of a window has changed.
    /// </summary>
    public class TitleChangedEventArgs : EventArgs
    {
        private readonly string _title;

        /// <summary>
        /// Creates the arguments; the title is used both as the full and as the short title.
        /// </summary>
        /// <param name="title">The new title.</param>
        public TitleChangedEventArgs(string title)
        {
            _title = title;
        }

        /// <summary>
        /// Gets the full title.
        /// </summary>
        public string FullTitle
        {
            get { return _title; }
        }

        /// <summary>
        /// Gets the short title.
        /// </summary>
        public string ShortTitle
        {
            get { return _title; }
        }
    }
}
