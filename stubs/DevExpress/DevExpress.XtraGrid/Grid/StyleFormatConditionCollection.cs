// Stands in for the DevExpress grid: the format conditions of a view.
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid
{
    /// <summary>The format conditions of a view, applied in order.</summary>
    public class StyleFormatConditionCollection : Collection<StyleFormatCondition>
    {
    }
}
