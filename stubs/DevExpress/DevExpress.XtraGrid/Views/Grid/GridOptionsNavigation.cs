// Stands in for the DevExpress grid: the keyboard navigation options of a grid view.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Whether Tab moves the focus between cells.</summary>
    public class GridOptionsNavigation
    {
        /// <summary>Whether Tab moves between cells rather than to the next control.</summary>
        public bool UseTabKey { get; set; } = true;
    }
}
