using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

using ButtonState = QUAREVIA.Framework.UI.Controls.Button.ButtonState;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>Drawing of in-table editor buttons from the table's button images.</summary>
    public static class TablePaint
    {
        /// <summary>The framework button state that matches the state of a painted element.</summary>
        public static ButtonState ConvertState(ObjectState state)
        {
            if ((state & ObjectState.Disabled) != 0)
            {
                return ButtonState.Disabled;
            }
            if ((state & ObjectState.Pressed) != 0)
            {
                return ButtonState.Pressed;
            }
            return (state & ObjectState.Hot) != 0 ? ButtonState.Hover : ButtonState.Normal;
        }

        /// <summary>
        /// Whether the editor of <paramref name="viewInfo"/> is an in-table button or spin editor
        /// with button images; gives its in-table options in <paramref name="properties"/> (null
        /// for other editors).
        /// </summary>
        public static bool IsButtonImageAvailable(ButtonEditViewInfo viewInfo, out InTableButtonProperties properties)
        {
            properties = null;
            if (viewInfo != null)
            {
                properties = viewInfo.Item is RepositoryItemInTableSpinEdit spinEdit ? spinEdit.InTableButtonProperties
                    : (viewInfo.Item as RepositoryItemInTableButtonEdit)?.InTableButtonProperties;
            }
            return properties != null && properties.ButtonImages != null;
        }

        /// <summary>
        /// Draws the button of <paramref name="info"/> from the button images of
        /// <paramref name="properties"/>: pushed in when <paramref name="pressed"/>, with
        /// <paramref name="image"/> on its face; <paramref name="isToggle"/> draws a pushed button
        /// as one that stays down.
        /// </summary>
        public static void DrawButton(EditorButtonObjectInfoArgs info, InTableButtonProperties properties, bool pressed,
            Image image, bool isToggle)
        {
            if (info == null || info.Graphics == null || properties == null || properties.ButtonImages == null)
            {
                return;
            }
            AppearanceObject appearance = properties.UseBackAppearance ? info.BackAppearance : info.Appearance;
            Image buttonImage = properties.ButtonImages.GetButtonImage(info.Graphics, info.Bounds.Size,
                ConvertState(info.State), appearance.GetBackColor(), appearance.GetForeColor(), pressed, isToggle, null,
                info.Button == null ? null : info.Button.Caption, appearance.GetFont(), image);
            if (buttonImage != null)
            {
                info.Graphics.DrawImage(buttonImage, info.Bounds.X, info.Bounds.Y, buttonImage.Width, buttonImage.Height);
            }
        }

        /// <summary>Dims <paramref name="bounds"/> as a disabled table is painted: a half-transparent veil of the control colour.</summary>
        public static void DrawDisabledVeil(Graphics g, Rectangle bounds)
        {
            using (var brush = new SolidBrush(Color.FromArgb(128, SystemColors.Control)))
            {
                g.FillRectangle(brush, bounds);
            }
        }
    }
}
