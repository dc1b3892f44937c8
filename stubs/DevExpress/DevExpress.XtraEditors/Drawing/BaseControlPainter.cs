// Stands in for the DevExpress library: paints a control from its view info.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Paints a control from its view info: the content, then the border.</summary>
    public class BaseControlPainter
    {
        /// <summary>Paints the control.</summary>
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
            DrawContent(info);
            DrawBorder(info);
        }

        /// <summary>Fills the client area with the background colour.</summary>
        protected virtual void DrawContent(ControlGraphicsInfoArgs info)
        {
            info.ViewInfo.Appearance.FillBackground(info.Cache, info.ViewInfo.ClientRect);
        }

        /// <summary>Draws the border of the view info's border style around the bounds.</summary>
        protected virtual void DrawBorder(ControlGraphicsInfoArgs info)
        {
            DrawBorder(info, info.ViewInfo.BorderStyle, info.Bounds);
        }

        /// <summary>Draws a border of a style.</summary>
        internal static void DrawBorder(ControlGraphicsInfoArgs info, BorderStyles style, Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            switch (style)
            {
                case BorderStyles.NoBorder:
                    return;
                case BorderStyles.Style3D:
                    ControlPaint.DrawBorder3D(info.Graphics, bounds, Border3DStyle.Sunken);
                    return;
                default:
                    Color color = info.ViewInfo.Appearance.GetBorderColor();
                    info.Graphics.DrawRectangle(info.Cache.GetPen(color), bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    return;
            }
        }
    }

    /// <summary>Paints an editor from its view info.</summary>
    public class BaseEditPainter : BaseControlPainter
    {
        /// <summary>Fills the content area with the editor's background colour, white when it sets none.</summary>
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            var viewInfo = (BaseEditViewInfo)info.ViewInfo;
            Color back = viewInfo.Appearance.GetBackColor();
            if (back.IsEmpty && viewInfo.OwnerControl != null)
                back = SystemColors.Window;
            if (!back.IsEmpty && back.A > 0)
                info.Cache.FillRectangle(back, viewInfo.ClientRect);
        }

        /// <inheritdoc />
        protected override void DrawBorder(ControlGraphicsInfoArgs info)
        {
            var viewInfo = (BaseEditViewInfo)info.ViewInfo;
            DrawBorder(info, viewInfo.BorderStyle, viewInfo.BorderRect);
        }
    }
}
