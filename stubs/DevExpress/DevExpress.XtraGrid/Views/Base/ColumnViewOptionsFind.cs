// Stands in for the DevExpress grid: the options of a view's find panel.
namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Whether a view may show its find panel; this stand-in has none to show.</summary>
    public class ColumnViewOptionsFind
    {
        /// <summary>Whether the find panel may show.</summary>
        public bool AllowFindPanel { get; set; } = true;
    }
}
