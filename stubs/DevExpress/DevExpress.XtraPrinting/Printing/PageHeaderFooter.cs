// Stands in for the DevExpress library: the header and footer printed on every page.
namespace DevExpress.XtraPrinting
{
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
}
