using System.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// Paints the buttons of a <see cref="RepositoryItemInTableButtonEdit"/> as its
    /// <see cref="RepositoryItemInTableButtonEdit.CustomDrawButton"/> handlers decide: the face, or a
    /// fill, and then the icon.
    /// </summary>
    internal class InTableButtonEditPainter : ButtonEditPainter
    {
        /// <summary>Leaves the text area unfilled when the editor uses its parent's background.</summary>
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            var viewInfo = info.ViewInfo as ButtonEditViewInfo;
            var item = viewInfo == null ? null : viewInfo.Item as RepositoryItemInTableButtonEdit;
            if (item == null || !item.UseParentBackground)
            {
                base.DrawContent(info);
                return;
            }
            if (viewInfo.AllowDrawText)
            {
                DrawString(info, viewInfo.GetTextBounds(), viewInfo.DisplayText, viewInfo.Appearance);
            }
        }

        /// <inheritdoc/>
        protected override void DrawButton(ButtonEditViewInfo viewInfo, EditorButtonObjectInfoArgs info)
        {
            var item = viewInfo == null ? null : viewInfo.Item as RepositoryItemInTableButtonEdit;
            if (item == null)
            {
                base.DrawButton(viewInfo, info);
                return;
            }
            var e = new CustomDrawButtonEventArgs(viewInfo.EditValue, info);
            item.RaiseCustomDrawButton(e);
            var bounds = info.Bounds;
            if (e.ToDrawButton)
            {
                base.DrawButton(viewInfo, info);
            }
            else if (e.ToFillBackground)
            {
                var color = e.FillBackgroundColor;
                if (color.IsEmpty)
                {
                    var appearance = item.InTableButtonProperties.UseBackAppearance || info.Appearance == null
                        ? info.BackAppearance : info.Appearance;
                    color = appearance == null ? Color.Empty : appearance.GetBackColor();
                }
                if (!color.IsEmpty && color.A > 0 && bounds.Width > 0 && bounds.Height > 0)
                {
                    info.Cache.FillRectangle(color, bounds);
                }
            }
            if (e.Icon != null)
            {
                var icon = e.Icon;
                info.Graphics.DrawImage(icon, bounds.X + (bounds.Width - icon.Width) / 2,
                    bounds.Y + (bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
            }
        }
    }
}
