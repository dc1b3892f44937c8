// Stands in for the DevExpress grid: a field of a shown card of a layout view.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    /// <summary>A field of a shown card: its rectangles in the grid, value, text, appearance and the editor layout that paints it.</summary>
    internal sealed class LayoutViewCardField
    {
        public LayoutViewCardField(LayoutViewColumn column)
        {
            Column = column;
        }

        public LayoutViewColumn Column { get; }

        public Rectangle Bounds { get; set; }

        public Rectangle ValueBounds { get; set; }

        public object Value { get; set; }

        public string DisplayText { get; set; }

        public AppearanceObject Appearance { get; set; }

        public BaseEditViewInfo EditInfo { get; set; }

        public BaseEditPainter EditPainter { get; set; }
    }
}
