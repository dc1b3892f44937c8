// Stands in for the DevExpress library: a link in a rich text document.
namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A link in a document: the characters it covers and its target.</summary>
    public class Hyperlink
    {
        internal Hyperlink(int start, int length, string navigateUri)
        {
            Start = start;
            Length = length;
            NavigateUri = navigateUri;
        }

        /// <summary>The link's target, as its href gave it.</summary>
        public string NavigateUri { get; }

        /// <summary>The index of the link's first character.</summary>
        internal int Start { get; }

        /// <summary>The number of characters of the link's text.</summary>
        internal int Length { get; }
    }
}
