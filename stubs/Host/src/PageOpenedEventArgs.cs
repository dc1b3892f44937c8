// Stand-in for the native host application (not part of this code and not rebuilt): the page a
// component asked the host to open.

using System;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// A page opened in the host (see <see cref="HostDIOFacade.PageOpened"/>).
    /// </summary>
    public sealed class PageOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments of an opened page.
        /// </summary>
        public PageOpenedEventArgs(Guid pageId, string pageName)
        {
            PageId = pageId;
            PageName = pageName;
        }

        /// <summary>Id of the page component.</summary>
        public Guid PageId { get; private set; }

        /// <summary>Name of the page.</summary>
        public string PageName { get; private set; }
    }
}
