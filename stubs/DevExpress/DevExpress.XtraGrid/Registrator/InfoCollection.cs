// Stands in for the DevExpress grid: the view kinds a grid knows.
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>The view kinds a grid knows; a later kind of a name wins over an earlier one.</summary>
    public class InfoCollection : Collection<BaseInfoRegistrator>
    {
    }
}
