// Stands in for the DevExpress library: paints a framed group such as a card.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Paints a group: background, then border. Derived painters change either step.</summary>
    public class GroupObjectPainter
    {
        /// <summary>Paints the whole group.</summary>
        public virtual void DrawObject(GroupObjectInfoArgs info)
        {
            DrawBackground(info);
            DrawBorder(info);
        }

        /// <summary>Fills the group's background.</summary>
        protected virtual void DrawBackground(GroupObjectInfoArgs info)
        {
            info.Appearance.FillBackground(info.Cache, info.Bounds);
        }

        /// <summary>Draws the group's border.</summary>
        protected virtual void DrawBorder(GroupObjectInfoArgs info)
        {
            Rectangle r = GetBorderBounds(info);
            info.Graphics.DrawRectangle(info.Cache.GetPen(info.Appearance.GetBorderColor()), r.X, r.Y, r.Width - 1, r.Height - 1);
        }

        /// <summary>The rectangle the border is drawn on.</summary>
        protected virtual Rectangle GetBorderBounds(GroupObjectInfoArgs info)
        {
            return info.Bounds;
        }
    }

    /// <summary>A control that hosts panels painted by group painters.</summary>
    public interface IPanelControlOwner
    {
    }
}
