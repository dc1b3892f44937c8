// Stands in for the DevExpress library: builds a printable document from a component, with page header and footer.
using System;
using System.Collections.Specialized;

namespace DevExpress.XtraPrinting
{
    /// <summary>Builds the document of a printable component in a printing system.</summary>
    public class PrintableComponentLink : IDisposable
    {
        /// <summary>The component printed.</summary>
        public IPrintable Component { get; set; }

        /// <summary>The page header and footer.</summary>
        public PageHeaderFooter PageHeaderFooter { get; set; }

        /// <summary>Builds the component's document in a printing system.</summary>
        public void CreateDocument(PrintingSystem printingSystem)
        {
            throw new NotImplementedException();
        }

        /// <summary>Releases the link.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The header and footer printed on every page.</summary>
    public class PageHeaderFooter
    {
        /// <summary>Creates a header and footer.</summary>
        public PageHeaderFooter(PageHeaderArea header, PageFooterArea footer)
        {
            Header = header;
            Footer = footer;
        }

        internal PageHeaderArea Header { get; }

        internal PageFooterArea Footer { get; }
    }

    /// <summary>Lines of a page header or footer; "[Page # of Pages #]" is replaced by the page numbers.</summary>
    public class PageArea
    {
        /// <summary>The lines.</summary>
        public StringCollection Content { get; } = new StringCollection();

        /// <summary>The alignment of the lines.</summary>
        public BrickAlignment LineAlignment { get; set; }
    }

    /// <summary>The page header.</summary>
    public class PageHeaderArea : PageArea
    {
    }

    /// <summary>The page footer.</summary>
    public class PageFooterArea : PageArea
    {
    }
}
