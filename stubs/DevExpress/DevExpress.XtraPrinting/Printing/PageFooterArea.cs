// Stands in for the DevExpress library: the footer printed on every page.
namespace DevExpress.XtraPrinting
{
    /// <summary>The page footer.</summary>
    public class PageFooterArea : PageArea
    {
    }
}
