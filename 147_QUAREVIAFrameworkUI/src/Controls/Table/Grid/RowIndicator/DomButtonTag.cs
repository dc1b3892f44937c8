using QUAREVIA.Framework.UI.Controls.Table.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.RowIndicator
{
    /// <summary>
    /// The tags of the depth-of-market buttons a table shows in a cell. They are integers, so a
    /// button is told apart by an integer tag; the detailed-depth button carries
    /// <see cref="EditorButtonsList.ViewDetailedDom"/>.
    /// </summary>
    public static class DomButtonTag
    {
        /// <summary>The button that adds depth rows.</summary>
        public const int AddDomRows = 0;

        /// <summary>The button that removes depth rows.</summary>
        public const int RemoveDomRows = 1;

        /// <summary>The button that shows the detailed depth.</summary>
        public const int DetailedDom = (int)EditorButtonsList.ViewDetailedDom;

        /// <summary>The button that switches the depth compression mode.</summary>
        public const int DomCompressionMode = 3;
    }
}
