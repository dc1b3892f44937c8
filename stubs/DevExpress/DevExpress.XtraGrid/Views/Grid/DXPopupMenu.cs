// Stands in for the DevExpress grid: a context menu a view builds before showing it.
using DevExpress.Utils.Menu;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A context menu of a view: its items, which the view shows as a Windows Forms menu.</summary>
    public class DXPopupMenu : DXSubMenuItem
    {
    }
}
