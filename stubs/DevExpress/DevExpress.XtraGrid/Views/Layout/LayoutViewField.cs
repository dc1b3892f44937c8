// Stands in for the DevExpress grid: the place of a layout view column in the card layout.
using System.Drawing;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>
    /// The place of a column in the card layout: where it sits in a card, its size limits and
    /// padding, and whether its caption shows. Its size includes the padding; the editor gets
    /// what is inside the padding.
    /// </summary>
    public class LayoutViewField : BaseLayoutItem
    {
        private Padding _padding = new Padding(2, 2, 2, 2);
        private Size _minSize;
        private Size _maxSize;
        private bool _textVisible = true;
        private SizeConstraintsType _sizeConstraintsType;
        private ContentAlignment _controlAlignment = ContentAlignment.MiddleLeft;

        internal LayoutViewField(LayoutViewColumn column)
        {
            Column = column;
            ViewInfo = new LayoutRepositoryItemViewInfo(this);
        }

        /// <summary>Where the field sits in a card, from the card's top left corner.</summary>
        public Point Location { get; internal set; }

        /// <summary>The space between the field's edges and its editor.</summary>
        public Padding Padding
        {
            get => _padding;
            set { _padding = value; onChanged(); }
        }

        /// <summary>Where the editor sits in the field when it is smaller.</summary>
        public ContentAlignment ControlAlignment
        {
            get => _controlAlignment;
            set { _controlAlignment = value; onChanged(); }
        }

        /// <summary>The least size; a zero width stretches with the card.</summary>
        public Size MinSize
        {
            get => _minSize;
            set { _minSize = value; onChanged(); }
        }

        /// <summary>The greatest size; with custom constraints a set extent is the size.</summary>
        public Size MaxSize
        {
            get => _maxSize;
            set { _maxSize = value; onChanged(); }
        }

        /// <summary>Whether the column caption shows left of the editor.</summary>
        public bool TextVisible
        {
            get => _textVisible;
            set { _textVisible = value; onChanged(); }
        }

        /// <summary>How the size is limited.</summary>
        public SizeConstraintsType SizeConstraintsType
        {
            get => _sizeConstraintsType;
            set { _sizeConstraintsType = value; onChanged(); }
        }

        /// <summary>The layout of the field's editor.</summary>
        public LayoutRepositoryItemViewInfo ViewInfo { get; }

        /// <summary>The column.</summary>
        internal LayoutViewColumn Column { get; }

        /// <summary>The laid out size, padding included.</summary>
        internal Size Size { get; set; }

        /// <summary>The width of the caption when it shows.</summary>
        internal int TextWidth { get; set; }

        /// <summary>The field within a card.</summary>
        internal Rectangle Bounds => new Rectangle(Location, Size);

        /// <summary>The editor within a card: the field less its padding and caption.</summary>
        internal Rectangle ValueBounds
        {
            get
            {
                Rectangle r = Bounds;
                return new Rectangle(r.X + _padding.Left + TextWidth, r.Y + _padding.Top,
                    System.Math.Max(0, r.Width - _padding.Width - TextWidth), System.Math.Max(0, r.Height - _padding.Height));
            }
        }

        /// <inheritdoc />
        internal override void MoveCore(LayoutItemDragController controller)
        {
            var view = Column.View as LayoutView;
            view?.Template.Move(this, controller);
        }

        private void onChanged()
        {
            (Column.View as LayoutView)?.LayoutChanged();
        }
    }
}
