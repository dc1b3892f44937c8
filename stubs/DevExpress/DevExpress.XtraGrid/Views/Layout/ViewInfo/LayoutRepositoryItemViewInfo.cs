// Stands in for the DevExpress grid: the layout of a layout view field's editor.
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    /// <summary>The layout of a field's editor, as large as the field less its padding and caption.</summary>
    public class LayoutRepositoryItemViewInfo
    {
        private readonly LayoutViewField _field;

        internal LayoutRepositoryItemViewInfo(LayoutViewField field)
        {
            _field = field;
        }

        /// <summary>The editor layout; its bounds are the field's editor area from the field's editor corner.</summary>
        public BaseEditViewInfo RepositoryItemViewInfo { get; private set; }

        /// <summary>Lays the field's editor out for the card layout as it is now.</summary>
        public void CalculateViewInfo()
        {
            var view = _field.Column.View as LayoutView;
            if (view == null)
                return;
            view.EnsureTemplate();
            RepositoryItem item = view.GetFieldRepositoryItem(_field.Column);
            BaseEditViewInfo info = item.CreateViewInfo();
            Rectangle value = _field.ValueBounds;
            info.Bounds = new Rectangle(0, 0, value.Width, value.Height);
            info.CalcViewInfo(GridViewInfo.MeasureGraphics);
            RepositoryItemViewInfo = info;
        }
    }
}
