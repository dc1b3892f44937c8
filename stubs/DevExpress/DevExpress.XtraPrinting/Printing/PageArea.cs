// Stands in for the DevExpress library: the lines of a page header or footer.
using System;
using System.Collections.Specialized;

namespace DevExpress.XtraPrinting
{
    /// <summary>Lines of a page header or footer; "[Page # of Pages #]", "[Page #]" and "[Pages #]" are replaced by the page numbers.</summary>
    public class PageArea
    {
        /// <summary>The lines; an entry may hold several lines.</summary>
        public StringCollection Content { get; } = new StringCollection();

        /// <summary>The alignment of the lines.</summary>
        public BrickAlignment LineAlignment { get; set; }

        /// <summary>The lines of a page with the page numbers put in.</summary>
        internal string[] GetLines(int pageNumber, int pageCount)
        {
            var text = new System.Text.StringBuilder();
            foreach (string entry in Content)
            {
                if (entry == null)
                    continue;
                if (text.Length > 0)
                    text.Append('\n');
                text.Append(entry.Replace("[Page # of Pages #]", pageNumber + " of " + pageCount)
                    .Replace("[Page #]", pageNumber.ToString()).Replace("[Pages #]", pageCount.ToString()));
            }
            string all = text.ToString().Replace("\r\n", "\n").TrimEnd('\n');
            return all.Length == 0 ? new string[0] : all.Split('\n');
        }
    }
}
