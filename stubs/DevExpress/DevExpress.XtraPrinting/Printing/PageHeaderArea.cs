// Stands in for the DevExpress library: the header printed on every page.
namespace DevExpress.XtraPrinting
{
    /// <summary>The page header.</summary>
    public class PageHeaderArea : PageArea
    {
    }
}
