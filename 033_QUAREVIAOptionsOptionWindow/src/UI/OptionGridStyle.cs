/*
 * Resolves a grid's visual style once, at construction. Each nullable colour argument that is null
 * falls back to the matching TreeListTableStyle default, so every colour property holds a concrete
 * value. The header divider shadow is not passed in but derived from the resolved divider colour.
 * The high-contrast flag and font size are stored as given. Properties are read-only from outside,
 * so changing the style means building a new instance.
 */
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.UI.Accessories.Preferences;
using System;
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.UI
{
    public sealed class OptionGridStyle
    {
        public OptionGridStyle(
            Color? headerBackColor,
            Color? headerTextColor,
            Color? headerDividerColor,
            Color? textColor,
            Color? rowColumnDividerColor,
            Color? tableBorderColor,
            Color? oddRowBackColor,
            Color? evenRowBackColor,
            Color? selectionBackColor,
            Color? selectionForeColor,
            Boolean useHighContast,
            FontSize fontSize)
        {
            HeaderBackColor = headerBackColor ?? TreeListTableStyle.DefaultNormalHeaderBackColor;
            HeaderTextColor = headerTextColor ?? TreeListTableStyle.DefaultNormalHeaderTextColor;
            // A missing divider colour falls back to the left header splitter default.
            HeaderDividerColor = headerDividerColor ?? TreeListTableStyle.DefaultHeaderSplitterLeftColor;
            // Derived after the divider has been resolved, so a null divider argument still yields
            // the shadow of the default splitter colour. Computing it earlier would read the
            // property before it is set.
            HeaderDividerShadowColor = ColorUtilities.GetShadowColor(HeaderDividerColor);
            TextColor = textColor ?? TreeListTableStyle.DefaultTextColor;
            RowColumnDividerColor = rowColumnDividerColor ?? TreeListTableStyle.DefaultRowColumnDividerColor;
            TableBorderColor = tableBorderColor ?? TreeListTableStyle.DefaultTableBorderColor;
            OddRowBackColor = oddRowBackColor ?? TreeListTableStyle.DefaultOddRowBackColor;
            EvenRowBackColor = evenRowBackColor ?? TreeListTableStyle.DefaultEvenRowBackColor;
            // Selection colours fall back to the selected-cell defaults of the table style.
            SelectionBackColor = selectionBackColor ?? TreeListTableStyle.DefaultSelectedCellBackColor;
            SelectionForeColor = selectionForeColor ?? TreeListTableStyle.DefaultSelectedCellForeColor;
            UseHighContrast = useHighContast;
            FontSize = fontSize;
        }

        public Color HeaderBackColor { get; private set; }

        public Color HeaderTextColor { get; private set; }

        public Color HeaderDividerColor { get; private set; }

        public Color HeaderDividerShadowColor { get; private set; }

        public Color TextColor { get; private set; }

        public Color RowColumnDividerColor { get; private set; }

        public Color TableBorderColor { get; private set; }

        public Color OddRowBackColor { get; private set; }

        public Color EvenRowBackColor { get; private set; }

        public Color SelectionBackColor { get; private set; }

        public Color SelectionForeColor { get; private set; }

        public Boolean UseHighContrast { get; private set; }

        public FontSize FontSize { get; private set; }
    }
}
