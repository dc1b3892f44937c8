// Stands in for the DevExpress library: the data of a click on a link of a rich text control.
using System;

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A link was clicked.</summary>
    public class HyperlinkClickEventArgs : EventArgs
    {
        internal HyperlinkClickEventArgs(Hyperlink hyperlink)
        {
            Hyperlink = hyperlink;
        }

        /// <summary>The link.</summary>
        public Hyperlink Hyperlink { get; }

        /// <summary>Whether a handler dealt with the link.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Handles a link click.</summary>
    public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);
}
