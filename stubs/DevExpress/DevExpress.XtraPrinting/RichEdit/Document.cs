// Stands in for the DevExpress library: the document of a rich text control and its link clicks.
using System;

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>The document of a rich text control.</summary>
    public class Document
    {
        /// <summary>The font of text that sets none.</summary>
        public CharacterProperties DefaultCharacterProperties { get; } = new CharacterProperties();

        /// <summary>Appends HTML to the document.</summary>
        public void AppendHtmlText(string htmlText)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Font settings of text.</summary>
    public class CharacterProperties
    {
        /// <summary>The font family.</summary>
        public string FontName { get; set; }

        /// <summary>The font size in points.</summary>
        public float? FontSize { get; set; }
    }

    /// <summary>A link in a document.</summary>
    public class Hyperlink
    {
        internal Hyperlink(string navigateUri)
        {
            NavigateUri = navigateUri;
        }

        /// <summary>The link's target.</summary>
        public string NavigateUri { get; }
    }

    /// <summary>A link was clicked.</summary>
    public class HyperlinkClickEventArgs : EventArgs
    {
        internal HyperlinkClickEventArgs(Hyperlink hyperlink)
        {
            Hyperlink = hyperlink;
        }

        /// <summary>The link.</summary>
        public Hyperlink Hyperlink { get; }

        /// <summary>Whether a handler followed the link.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Handles a link click.</summary>
    public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);
}
