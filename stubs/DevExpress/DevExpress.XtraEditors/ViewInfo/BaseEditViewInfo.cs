// Stands in for the DevExpress library: the layout of an editor, as a control or drawn in a cell.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>
    /// The layout of an editor: the value and its display text, the border and content
    /// rectangles. The editor control, or a grid drawing a cell, sets <see cref="BaseStyleControlViewInfo.Bounds"/>
    /// and <see cref="EditValue"/> and lays it out before painting.
    /// </summary>
    public class BaseEditViewInfo : BaseStyleControlViewInfo
    {
        private string _displayText = string.Empty;
        private AppearanceObject _paintAppearance;

        /// <summary>Creates the layout of an editor of the given settings.</summary>
        public BaseEditViewInfo(RepositoryItem item)
        {
            Item = item;
        }

        /// <summary>The editor's settings.</summary>
        public RepositoryItem Item { get; }

        /// <summary>The editor control, or null when drawn in a cell.</summary>
        protected internal override BaseControl OwnerControl => Item.OwnerEdit;

        /// <summary>The colours and font painted with; the settings' appearance unless the cell gives another.</summary>
        public override AppearanceObject Appearance => _paintAppearance ?? Item.Appearance;

        /// <summary>The value shown.</summary>
        public object EditValue { get; protected internal set; }

        /// <summary>The text shown for the value.</summary>
        public string DisplayText => _displayText;

        /// <summary>Whether the cell drawn is selected.</summary>
        public bool IsCellSelected { get; set; }

        /// <summary>The rectangle the border is drawn on.</summary>
        public Rectangle BorderRect { get; protected set; }

        /// <summary>The area inside the border, less any buttons.</summary>
        public Rectangle ContentRect { get; protected set; }

        /// <summary>Whether <see cref="GetToolTipInfo"/> offers the display text when it is cut off.</summary>
        public bool AllowTextToolTip { get; set; }

        /// <summary>The state the editor is drawn in.</summary>
        protected internal ObjectState State { get; set; }

        /// <summary>The border: the settings', and none for a cell when the settings leave it default.</summary>
        protected internal override BorderStyles BorderStyle
        {
            get
            {
                if (Item.BorderStyle == BorderStyles.Default && OwnerControl == null)
                    return BorderStyles.NoBorder;
                return Item.BorderStyle;
            }
        }

        /// <summary>Paints with another appearance, such as a grid cell's; null returns to the settings'.</summary>
        protected internal void SetPaintAppearance(AppearanceObject appearance)
        {
            _paintAppearance = appearance;
        }

        /// <summary>Replaces the text shown for the value.</summary>
        public void SetDisplayText(string text)
        {
            _displayText = text ?? string.Empty;
        }

        /// <summary>The rectangle the text is drawn in.</summary>
        public Rectangle GetTextBounds()
        {
            Rectangle r = ContentRect;
            r.Inflate(-2, 0);
            return r;
        }

        /// <summary>
        /// The tooltip for <paramref name="point"/>: the whole display text when <see cref="AllowTextToolTip"/>
        /// is on, the point lies on the text and the text is wider than its bounds; otherwise null.
        /// </summary>
        public virtual ToolTipControlInfo GetToolTipInfo(Point point)
        {
            Rectangle textBounds = GetTextBounds();
            if (!AllowTextToolTip || string.IsNullOrEmpty(DisplayText) || !textBounds.Contains(point))
                return null;
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(g))
            {
                SizeF size = Appearance.CalcTextSize(cache, DisplayText, 0);
                if (Math.Ceiling(size.Width) <= textBounds.Width)
                    return null;
            }
            return new ToolTipControlInfo(this, DisplayText);
        }

        /// <summary>Moves the whole layout.</summary>
        public virtual void Offset(int x, int y)
        {
            Bounds = move(Bounds, x, y);
            ClientRect = move(ClientRect, x, y);
            BorderRect = move(BorderRect, x, y);
            ContentRect = move(ContentRect, x, y);
        }

        /// <summary>What lies under a point.</summary>
        public virtual EditHitInfo CalcHitInfo(Point p)
        {
            return new EditHitInfo(p);
        }

        /// <inheritdoc />
        protected internal override void CalcViewInfo(Graphics g)
        {
            base.CalcViewInfo(g);
            BorderRect = Bounds;
            ContentRect = ClientRect;
            _displayText = Item.GetDisplayText(EditValue) ?? string.Empty;
            var owner = OwnerControl;
            State = owner != null && !owner.Enabled ? ObjectState.Disabled : ObjectState.Normal;
        }

        /// <summary>The least height that shows the content.</summary>
        protected internal virtual int CalcMinHeight(GraphicsCache cache)
        {
            return Appearance.GetFont().Height + 2 * BorderWidth + 4;
        }

        /// <summary>The width that shows the whole display text.</summary>
        protected internal virtual int CalcBestFitWidth(GraphicsCache cache)
        {
            SizeF size = Appearance.CalcTextSize(cache, DisplayText, 0);
            return (int)Math.Ceiling(size.Width) + 2 * BorderWidth + 6;
        }

        /// <summary>Moves a rectangle.</summary>
        protected static Rectangle move(Rectangle r, int x, int y)
        {
            r.Offset(x, y);
            return r;
        }
    }
}
