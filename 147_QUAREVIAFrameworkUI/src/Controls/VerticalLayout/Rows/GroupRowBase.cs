using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// A caption bar that groups the rows under it. Clicking the bar collapses or expands the
    /// group (hiding or showing its child rows); a policy can put a check box or buttons on the
    /// bar; a group whose values differ from their defaults can be marked dirty.
    /// </summary>
    public class GroupRowBase : RowBase
    {
        private static readonly Color DefaultGroupBackColor = Color.FromArgb(200, 200, 200);
        private const int GLYPH_SIZE = 9;
        private const int SPACING = 4;
        private const int DIRTY_MARK_WIDTH = 4;

        private readonly GroupRowControlPolicyBase _policy;
        private string _caption;
        private bool _collapsed;
        private bool _isDirty;
        private Rectangle _glyphBounds;
        private Rectangle _captionBounds;

        /// <summary>Creates a group row with a caption and nothing on its bar.</summary>
        public GroupRowBase(string caption)
            : this(caption, null)
        {
        }

        /// <summary>Creates a group row whose bar carries the controls of <paramref name="policy"/>.</summary>
        public GroupRowBase(string caption, GroupRowControlPolicyBase policy)
        {
            _caption = caption ?? string.Empty;
            _policy = policy;
            _policy?.SetGroupGow(this);
        }

        /// <summary>Raised when <see cref="IsDirty"/> changes.</summary>
        public event EventHandler IsDirtyChanged;

        /// <summary>Text of the bar.</summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value ?? string.Empty;
                Invalidate();
            }
        }

        /// <summary>Whether the child rows are hidden. A change raises the grid's RowStateChanged.</summary>
        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                if (_collapsed == value)
                {
                    return;
                }
                _collapsed = value;
                var grid = Grid;
                if (grid != null)
                {
                    grid.PerformGridLayout();
                    grid.RaiseRowStateChanged(this, true);
                }
            }
        }

        /// <summary>Whether the group's values differ from their defaults; a dirty group shows a mark.</summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value)
                {
                    return;
                }
                _isDirty = value;
                Invalidate();
                IsDirtyChanged.InvokeEventHandler(this, EventArgs.Empty);
            }
        }

        internal override bool AreChildRowsShown
        {
            get { return !_collapsed; }
        }

        /// <summary>Colour of the bar when the row has no own back colour.</summary>
        internal virtual Color DefaultBackColor
        {
            get { return DefaultGroupBackColor; }
        }

        /// <summary>Font of the caption.</summary>
        internal virtual Font GetCaptionFont()
        {
            return Grid.GetFontVariation(FontStyle.Bold);
        }

        /// <inheritdoc />
        public override void AcceptVisitor(RowIterationVisitor visitor)
        {
            visitor.VerifyArgumentNotNull(nameof(visitor));
            visitor.VisitGroupRowBase(this);
        }

        /// <inheritdoc />
        public override bool Focus()
        {
            var grid = Grid;
            if (grid == null || !IsDisplayed)
            {
                return false;
            }
            grid.ScrollRowIntoView(this);
            if (grid.CanFocus)
            {
                grid.Focus();
            }
            return true;
        }

        internal override void OnAttached(VerticalGridControl grid)
        {
            base.OnAttached(grid);
            if (_policy != null)
            {
                _policy.OnAttached(grid);
                _policy.OnRowAdded();
            }
        }

        internal override void OnDetaching(VerticalGridControl grid)
        {
            if (_policy != null)
            {
                _policy.OnRowRemoved();
                _policy.OnDetaching(grid);
            }
            base.OnDetaching(grid);
        }

        internal override int MeasureHeight()
        {
            int height = Grid.MinRowHeight;
            if (_policy != null)
            {
                height = Math.Max(height, _policy.GetPreferredHeight() + SPACING);
            }
            return height;
        }

        /// <summary>Places the glyph, caption and policy parts; called after the row got its bounds.</summary>
        internal void LayoutBar()
        {
            var bounds = ContentBounds;
            int indent = Level * Grid.IndentWidth + (int)HeaderIndent * Grid.IndentWidth;
            int left = bounds.Left + DIRTY_MARK_WIDTH + SPACING + indent;
            _glyphBounds = new Rectangle(left, bounds.Top + (bounds.Height - GLYPH_SIZE) / 2, GLYPH_SIZE, GLYPH_SIZE);
            left += GLYPH_SIZE + SPACING;
            int right = bounds.Right - SPACING;
            LayoutBarButtons(bounds, ref right);
            _policy?.Layout(bounds, ref left, ref right);
            _captionBounds = new Rectangle(left, bounds.Top, Math.Max(0, right - left), bounds.Height - 1);
        }

        /// <summary>Lets a derived row place own buttons at the right end of the bar.</summary>
        internal virtual void LayoutBarButtons(Rectangle bounds, ref int right)
        {
        }

        internal override void ArrangeControls()
        {
            var grid = Grid;
            if (grid == null || _policy == null)
            {
                return;
            }
            if (IsDisplayed)
            {
                LayoutBar();
            }
            _policy.ArrangeControls(grid, IsDisplayed);
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            LayoutBar();
            _policy?.CollectButtons(buttons);
        }

        internal override void OnMouseDown(Point point)
        {
            // Clicks on the bar's own parts (check box, buttons) never reach here; anything else
            // on the bar toggles the group.
            Collapsed = !Collapsed;
        }

        internal override void Paint(PaintEventArgs e)
        {
            var grid = Grid;
            LayoutBar();
            var bounds = Bounds;
            var offset = grid.ContentToClient(ContentBounds).Location - new Size(ContentBounds.Location);
            var graphics = e.Graphics;

            var backColor = BackColor.IsEmpty ? DefaultBackColor : BackColor;
            using (var brush = new SolidBrush(backColor))
            {
                graphics.FillRectangle(brush, bounds);
            }

            if (_isDirty)
            {
                using (var brush = new SolidBrush(grid.PaintDirtyMarkColor))
                {
                    graphics.FillRectangle(brush, bounds.Left, bounds.Top, DIRTY_MARK_WIDTH, bounds.Height - 1);
                }
            }

            if (ChildRows.Count > 0)
            {
                var glyph = _glyphBounds;
                glyph.Offset(offset);
                using (var pen = new Pen(grid.ForeColor))
                {
                    graphics.FillRectangle(Brushes.White, glyph);
                    graphics.DrawRectangle(pen, glyph.X, glyph.Y, glyph.Width - 1, glyph.Height - 1);
                    int middleY = glyph.Y + glyph.Height / 2;
                    int middleX = glyph.X + glyph.Width / 2;
                    graphics.DrawLine(pen, glyph.X + 2, middleY, glyph.Right - 3, middleY);
                    if (_collapsed)
                    {
                        graphics.DrawLine(pen, middleX, glyph.Y + 2, middleX, glyph.Bottom - 3);
                    }
                }
            }

            var captionBounds = _captionBounds;
            captionBounds.Offset(offset);
            TextRenderer.DrawText(graphics, _caption, GetCaptionFont(), captionBounds, grid.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);

            using (var pen = new Pen(grid.GridLineColor))
            {
                graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            }
        }
    }
}
