// Stands in for the DevExpress library: the layout of a control, computed before each paint.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a control: its bounds and the client area inside the border.</summary>
    public class BaseStyleControlViewInfo
    {
        private static readonly AppearanceObject EmptyAppearance = new AppearanceObject();
        private readonly BaseStyleControl _owner;

        /// <summary>Creates the layout of an editor, whose owner comes from its repository item.</summary>
        protected BaseStyleControlViewInfo()
        {
        }

        /// <summary>Creates the layout of a control.</summary>
        public BaseStyleControlViewInfo(BaseStyleControl owner)
        {
            _owner = owner;
        }

        /// <summary>The control laid out, or null for an editor drawn in a cell.</summary>
        protected internal virtual BaseControl OwnerControl => _owner;

        /// <summary>The colours and font painted with.</summary>
        public virtual AppearanceObject Appearance => _owner?.Appearance ?? EmptyAppearance;

        /// <summary>The whole area.</summary>
        public Rectangle Bounds { get; set; }

        /// <summary>The area inside the border.</summary>
        public Rectangle ClientRect { get; protected set; }

        /// <summary>The border drawn.</summary>
        protected internal virtual BorderStyles BorderStyle => _owner?.BorderStyle ?? BorderStyles.Default;

        /// <summary>The width of the border in pixels.</summary>
        protected internal int BorderWidth
        {
            get
            {
                switch (BorderStyle)
                {
                    case BorderStyles.NoBorder: return 0;
                    case BorderStyles.Style3D: return 2;
                    default: return 1;
                }
            }
        }

        /// <summary>Lays out the area given in <see cref="Bounds"/>.</summary>
        protected internal virtual void CalcViewInfo(Graphics g)
        {
            int border = BorderWidth;
            ClientRect = Rectangle.Inflate(Bounds, -border, -border);
        }
    }
}
