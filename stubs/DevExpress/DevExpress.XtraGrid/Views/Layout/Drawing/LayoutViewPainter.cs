// Stands in for the DevExpress grid: the painter of a layout view.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout.PaintStyles;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

namespace DevExpress.XtraGrid.Views.Layout.Drawing
{
    /// <summary>
    /// Draws a layout view: the background, each card through the card border painter of the
    /// active paint style, each field through CustomDrawCardFieldValue or its editor, and a
    /// focus frame in the focused card.
    /// </summary>
    internal sealed class LayoutViewPainter : BaseViewPainter
    {
        public LayoutViewPainter(LayoutView view)
            : base(view)
        {
        }

        /// <inheritdoc />
        public override void Draw(ViewDrawArgs e)
        {
            var view = (LayoutView)View;
            var viewInfo = e.ViewInfo as LayoutViewInfo;
            if (viewInfo == null)
                return;
            Color back = view.GridControl?.BackColor ?? SystemColors.Control;
            e.Cache.FillRectangle(back.A == 255 ? back : SystemColors.Control, viewInfo.Bounds);
            LayoutViewPaintStyle style = view.Implementor.GetActivePaintStyle();
            GroupObjectPainter cardPainter = style?.CreateCardBorderPainter(view, view) ?? new GroupObjectPainter();
            foreach (LayoutViewCard card in viewInfo.VisibleCards)
            {
                if (!e.Graphics.IsVisible(card.Bounds))
                    continue;
                viewInfo.UpdateBeforePaint(card);
                drawCard(e, view, card, cardPainter);
            }
        }

        private static void drawCard(ViewDrawArgs e, LayoutView view, LayoutViewCard card, GroupObjectPainter cardPainter)
        {
            var info = new GroupObjectInfoArgs
            {
                Cache = e.Cache,
                Bounds = card.Bounds,
                Appearance = view.GetCardAppearance(card.RowHandle)
            };
            cardPainter.DrawObject(info);
            int captionHeight = view.Template.CaptionHeight;
            if (captionHeight > 0)
            {
                bool focused = card.RowHandle == view.FocusedRowHandle;
                AppearanceObject caption = Grid.GridAppearanceDefaults.Layer(
                    Grid.GridAppearanceDefaults.Header, view.Appearance.CardCaption, focused ? view.Appearance.FocusedCardCaption : null);
                var bounds = new Rectangle(card.Bounds.X + 1, card.Bounds.Y + 1, card.Bounds.Width - 2, captionHeight);
                caption.FillBackground(e.Cache, bounds);
                // This stub builds the caption text from fixed words and the one-based row handle,
                // whereas DevExpress formats a layout view's card caption from the view's
                // CardCaptionFormat.
                caption.DrawString(e.Cache, "Record " + (card.RowHandle + 1), Rectangle.Inflate(bounds, -4, 0));
            }
            foreach (LayoutViewCardField field in card.Fields)
                drawField(e, view, card, field);
            if (card.RowHandle == view.FocusedRowHandle && view.OptionsView.FocusRectStyle != FocusRectStyle.None
                && view.GridControl != null && view.GridControl.IsFocused && !view.IsEditing)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(card.Bounds, -2, -2));
            }
        }

        private static void drawField(ViewDrawArgs e, LayoutView view, LayoutViewCard card, LayoutViewCardField field)
        {
            GraphicsState state = e.Graphics.Save();
            try
            {
                e.Graphics.SetClip(field.Bounds, CombineMode.Intersect);
                if (field.Column.LayoutViewField.TextVisible)
                {
                    var label = new Rectangle(field.Bounds.X + field.Column.LayoutViewField.Padding.Left, field.ValueBounds.Y,
                        field.ValueBounds.X - field.Bounds.X - field.Column.LayoutViewField.Padding.Left, field.ValueBounds.Height);
                    view.Appearance.FieldValue.DrawString(e.Cache, field.Column.HeaderText + ":", label);
                }
                var args = new RowCellCustomDrawEventArgs(e.Cache, field.ValueBounds, field.Appearance, card.RowHandle, field.Column, field.Value, field.DisplayText);
                view.RaiseCustomDrawCardFieldValue(args);
                if (args.Handled)
                    return;
                field.Appearance.FillBackground(e.Cache, field.ValueBounds);
                if (args.DisplayText != field.DisplayText)
                    field.EditInfo.SetDisplayText(args.DisplayText);
                field.EditInfo.SetPaintAppearance(field.Appearance);
                field.EditPainter.Draw(new ControlGraphicsInfoArgs(field.EditInfo, e.Cache, field.ValueBounds));
            }
            finally
            {
                e.Graphics.Restore(state);
            }
        }
    }
}
