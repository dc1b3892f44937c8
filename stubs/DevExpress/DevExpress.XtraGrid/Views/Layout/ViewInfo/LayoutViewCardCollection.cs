// Stands in for the DevExpress grid: the cards a laid out layout view shows.
using System.Collections.Generic;

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    /// <summary>The cards a laid out layout view shows.</summary>
    public class LayoutViewCardCollection : List<LayoutViewCard>
    {
    }
}
