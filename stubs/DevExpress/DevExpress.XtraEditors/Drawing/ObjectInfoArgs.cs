// Stands in for the DevExpress library: the paint data of editor buttons and check glyphs.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>The paint data of one editor button.</summary>
    public class EditorButtonObjectInfoArgs : StyleObjectInfoArgs
    {
        /// <summary>Creates the data of a button.</summary>
        public EditorButtonObjectInfoArgs(EditorButton button)
        {
            Button = button;
        }

        /// <summary>The button.</summary>
        public EditorButton Button { get; }

        /// <summary>Whether the button has an image.</summary>
        public bool IsImageExists => Button?.Image != null;
    }

    /// <summary>The paint data of the up and down buttons of a spin editor, taken together.</summary>
    public class SpinButtonObjectInfoArgs : EditorButtonObjectInfoArgs
    {
        internal SpinButtonObjectInfoArgs(ButtonEditViewInfo viewInfo, EditorButton upButton, EditorButton downButton)
            : base(null)
        {
            ViewInfo = viewInfo;
            UpButtonInfo = new EditorButtonObjectInfoArgs(upButton);
            DownButtonInfo = new EditorButtonObjectInfoArgs(downButton);
        }

        /// <summary>The view info of the spin editor.</summary>
        public ButtonEditViewInfo ViewInfo { get; }

        /// <summary>The up button.</summary>
        public EditorButtonObjectInfoArgs UpButtonInfo { get; }

        /// <summary>The down button.</summary>
        public EditorButtonObjectInfoArgs DownButtonInfo { get; }

        /// <summary>Whether the area behind the two buttons is filled.</summary>
        public bool FillBackground { get; set; } = true;
    }

    /// <summary>The paint data of a check glyph.</summary>
    public class CheckObjectInfoArgs : StyleObjectInfoArgs
    {
        /// <summary>The check state drawn.</summary>
        public CheckState CheckState { get; set; }

        /// <summary>Where the glyph is drawn.</summary>
        public Rectangle GlyphRect { get; set; }

        /// <summary>A check box or a radio button.</summary>
        internal CheckStyles CheckStyle { get; set; }

        /// <summary>Pictures that replace the standard glyph.</summary>
        internal Image PictureChecked { get; set; }

        internal Image PictureUnchecked { get; set; }
    }

    /// <summary>The paint data of one item of a list box.</summary>
    public class ListBoxDrawItemEventArgs : System.EventArgs
    {
        internal ListBoxDrawItemEventArgs(GraphicsCache cache, Rectangle bounds, object item, int index, ObjectState state)
        {
            Cache = cache;
            Bounds = bounds;
            Item = item;
            Index = index;
            State = state;
        }

        /// <summary>The cache of the paint pass.</summary>
        public GraphicsCache Cache { get; }

        /// <summary>The Graphics painted on.</summary>
        public Graphics Graphics => Cache.Graphics;

        /// <summary>The item's bounds.</summary>
        public Rectangle Bounds { get; }

        /// <summary>The item.</summary>
        public object Item { get; }

        /// <summary>The item's index.</summary>
        public int Index { get; }

        /// <summary>Whether the item is selected or disabled.</summary>
        public ObjectState State { get; }
    }
}
