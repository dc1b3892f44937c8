using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// The colours of the client's tables. The defaults are shared by the grid and tree-list tables
    /// so that rows, headers and selection look the same everywhere.
    /// </summary>
    public class TreeListTableStyle
    {
        /// <summary>Text of the cells.</summary>
        public static readonly Color DefaultTextColor = Color.FromArgb(32, 32, 32);

        /// <summary>Background of odd rows.</summary>
        public static readonly Color DefaultOddRowBackColor = Color.FromArgb(255, 255, 255);

        /// <summary>Background of even rows, a little darker so alternate rows stay apart.</summary>
        public static readonly Color DefaultEvenRowBackColor = Color.FromArgb(240, 242, 244);

        /// <summary>Lines between rows and columns.</summary>
        public static readonly Color DefaultRowColumnDividerColor = Color.FromArgb(214, 217, 220);

        /// <summary>The border around the table.</summary>
        public static readonly Color DefaultTableBorderColor = Color.FromArgb(132, 132, 132);

        /// <summary>Background of a header.</summary>
        public static readonly Color DefaultNormalHeaderBackColor = Color.FromArgb(189, 189, 189);

        /// <summary>Text of a header.</summary>
        public static readonly Color DefaultNormalHeaderTextColor = Color.FromArgb(32, 32, 32);

        /// <summary>The light left edge of the splitter between headers.</summary>
        public static readonly Color DefaultHeaderSplitterLeftColor = Color.FromArgb(224, 224, 224);

        /// <summary>Background of selected cells.</summary>
        public static readonly Color DefaultSelectedCellBackColor = Color.FromArgb(51, 153, 255);

        /// <summary>Text of selected cells.</summary>
        public static readonly Color DefaultSelectedCellForeColor = Color.White;
    }
}
