// Stands in for the DevExpress grid: the lines drawn in a row.
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The lines drawn in a row.</summary>
    public class IndentInfoCollection : Collection<IndentInfo>
    {
    }
}
