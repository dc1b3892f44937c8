using System.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// A banded grid view in the client's table look: dark-on-light text, alternating odd and even
    /// row backgrounds, the table header colours and the shared selection colours
    /// (<see cref="TreeListTableStyle"/> defaults). Grids that know the themed view
    /// (<see cref="GridControl"/>) give it the themed layout, painter and handler.
    /// </summary>
    public partial class ThemedBandedGridViewBase : BandedGridView
    {
        /// <summary>The name the themed view's parts are registered under.</summary>
        public const string THEMED_VIEW_NAME = "ThemedBandedGridView";

        private readonly TableScrollBarStyle _scrollBarStyle = new TableScrollBarStyle();

        /// <summary>Creates a view that is not yet in a grid.</summary>
        public ThemedBandedGridViewBase()
        {
            applyTheme();
            initializeTableBehaviour();
        }

        /// <summary>Creates a view shown by <paramref name="grid"/> (null: set GridControl later).</summary>
        public ThemedBandedGridViewBase(DevExpress.XtraGrid.GridControl grid)
            : base(grid)
        {
            applyTheme();
            initializeTableBehaviour();
        }

        /// <summary>The look of the view's scroll bars.</summary>
        public TableScrollBarStyle ScrollBarStyle
        {
            get { return _scrollBarStyle; }
        }

        /// <inheritdoc/>
        protected override string ViewName
        {
            get { return THEMED_VIEW_NAME; }
        }

        /// <summary>Gives the view the table look: row, header and selection colours.</summary>
        private void applyTheme()
        {
            Appearance.BeginUpdate();
            try
            {
                OptionsView.EnableAppearanceEvenRow = true;
                OptionsView.EnableAppearanceOddRow = true;
                Appearance.Row.ForeColor = TreeListTableStyle.DefaultTextColor;
                Appearance.EvenRow.BackColor = TreeListTableStyle.DefaultEvenRowBackColor;
                Appearance.OddRow.BackColor = TreeListTableStyle.DefaultOddRowBackColor;
                Appearance.HeaderPanel.BackColor = TreeListTableStyle.DefaultNormalHeaderBackColor;
                Appearance.HeaderPanel.ForeColor = TreeListTableStyle.DefaultNormalHeaderTextColor;
                Appearance.BandPanel.BackColor = TreeListTableStyle.DefaultNormalHeaderBackColor;
                Appearance.BandPanel.ForeColor = TreeListTableStyle.DefaultNormalHeaderTextColor;
                Appearance.FocusedRow.BackColor = TreeListTableStyle.DefaultSelectedCellBackColor;
                Appearance.FocusedRow.ForeColor = TreeListTableStyle.DefaultSelectedCellForeColor;
                Appearance.SelectedRow.BackColor = TreeListTableStyle.DefaultSelectedCellBackColor;
                Appearance.SelectedRow.ForeColor = TreeListTableStyle.DefaultSelectedCellForeColor;
            }
            finally
            {
                Appearance.EndUpdate();
            }
        }
    }
}
