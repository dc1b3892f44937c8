// Stands in for the DevExpress library: the data of a page change in a print preview.
using System;

namespace DevExpress.XtraPrinting
{
    /// <summary>The page shown by a print preview changed.</summary>
    public class PageEventArgs : EventArgs
    {
        /// <summary>Creates the data for a page.</summary>
        public PageEventArgs(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        /// <summary>The page's index.</summary>
        internal int PageIndex { get; }
    }

    /// <summary>Handles a page change.</summary>
    public delegate void PageEventHandler(object sender, PageEventArgs e);
}
