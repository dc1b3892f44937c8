using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell that hosts an editor window (text box, drop-down list, check box). While the cell is
    /// in a grid the window is a child of the grid, placed over the cell and shown as long as the
    /// cell and its row are shown and <see cref="DisplayControl"/> is true. Policies
    /// (<see cref="ApplyPolicy"/>) put labels or buttons beside the window.
    /// </summary>
    public abstract class ControlHostCell : Cell
    {
        private readonly Control _control;
        private readonly List<CellPolicy> _policies = new List<CellPolicy>();
        private bool _displayControl = true;
        private bool _isHosted;

        /// <summary>Creates a cell hosting <paramref name="control"/>.</summary>
        protected ControlHostCell(Control control)
        {
            _control = control.EnsureArgumentNotNull(nameof(control));
            _control.Visible = false;
        }

        /// <summary>The hosted editor window.</summary>
        public Control Control
        {
            get { return _control; }
        }

        /// <summary>Whether the editor window is shown (a cell may paint its value instead while it is not).</summary>
        public bool DisplayControl
        {
            get { return _displayControl; }
            set
            {
                if (_displayControl == value)
                {
                    return;
                }
                _displayControl = value;
                if (_isHosted)
                {
                    OnDisplayControlChanged();
                }
            }
        }

        /// <summary>Whether the editor accepts input.</summary>
        public bool Enabled
        {
            get { return _control.Enabled; }
            set
            {
                if (_control.Enabled == value)
                {
                    return;
                }
                _control.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>Puts <paramref name="policy"/> beside the editor.</summary>
        public void ApplyPolicy(CellPolicy policy)
        {
            policy.VerifyArgumentNotNull(nameof(policy));
            policy.AttachTo(this);
            if (!_policies.Contains(policy))
            {
                _policies.Add(policy);
            }
            Grid?.PerformGridLayout();
        }

        /// <summary>Size of the editor; by default the width of the free area and the editor's own height.</summary>
        protected virtual Size GetControlSize()
        {
            var area = getControlArea();
            int height = Math.Min(getControlPreferredHeight(), area.Height);
            return new Size(area.Width, Math.Max(0, height));
        }

        /// <summary>Rectangle of the editor in the grid's client coordinates.</summary>
        protected Rectangle GetControlBounds()
        {
            var grid = Grid;
            if (grid == null || ParentRow == null)
            {
                return Rectangle.Empty;
            }
            var area = getControlArea();
            var size = GetControlSize();
            return grid.ContentToClient(align(area, size, ContentAlignment));
        }

        /// <summary>Called once the editor is a child of the grid.</summary>
        protected virtual void OnControlHostingCore()
        {
        }

        /// <summary>Gives the editor the cell's own back colour, or its default colour.</summary>
        protected virtual void AssignControlBackColor()
        {
            if (!BackColor.IsEmpty)
            {
                _control.BackColor = BackColor;
            }
            else
            {
                _control.ResetBackColor();
            }
        }

        /// <summary>Called when <see cref="DisplayControl"/> changes while the cell is in a grid.</summary>
        protected virtual void OnDisplayControlChanged()
        {
            UpdateControlVisibility();
            Invalidate();
        }

        /// <summary>Shows or hides the editor as <see cref="IsControlVisible"/> says.</summary>
        protected virtual void UpdateControlVisibility()
        {
            bool visible = IsControlVisible();
            if (_control.Visible != visible)
            {
                _control.Visible = visible;
            }
        }

        /// <summary>Whether the editor should be shown now.</summary>
        protected bool IsControlVisible()
        {
            return _isHosted && _displayControl && Visible && ParentRow != null && ParentRow.IsDisplayed && ContentWidth > 0;
        }

        /// <summary>Called when the editor loses the keyboard focus.</summary>
        protected virtual void OnHostedControlLostFocus()
        {
        }

        /// <inheritdoc />
        protected internal override void OnAdded(VerticalGridControl grid)
        {
            base.OnAdded(grid);
            if (_isHosted)
            {
                return;
            }
            _control.Visible = false;
            grid.Controls.Add(_control);
            _isHosted = true;
            _control.Enter += onControlEnter;
            _control.LostFocus += onControlLostFocus;
            _control.MouseWheel += onControlMouseWheel;
            OnControlHostingCore();
            AssignControlBackColor();
            UpdateControlToolTip();
        }

        /// <inheritdoc />
        protected internal override void OnRemoving(VerticalGridControl grid)
        {
            if (_isHosted)
            {
                _control.Enter -= onControlEnter;
                _control.LostFocus -= onControlLostFocus;
                _control.MouseWheel -= onControlMouseWheel;
                _isHosted = false;
                grid.RemoveToolTip(_control);
                _control.Visible = false;
                grid.Controls.Remove(_control);
            }
            base.OnRemoving(grid);
        }

        /// <inheritdoc />
        protected internal override void OnPaint(PaintEventArgs e, Rectangle cellRect)
        {
            base.OnPaint(e, cellRect);
            foreach (var policy in _policies)
            {
                policy.Paint(e.Graphics);
            }
        }

        internal override int GetPreferredHeight(int width)
        {
            return Math.Max(base.GetPreferredHeight(width), getControlPreferredHeight() + Padding.Vertical + 1);
        }

        internal override void ArrangeControl()
        {
            var grid = Grid;
            if (!_isHosted || grid == null)
            {
                return;
            }
            if (ParentRow.IsDisplayed && ContentWidth > 0)
            {
                var bounds = GetControlBounds();
                if (_control.Bounds != bounds)
                {
                    _control.Bounds = bounds;
                }
                _control.TabIndex = grid.NextTabIndex();
            }
            // Before the grid has a window nothing is shown; the first layout after the window
            // exists shows the editors.
            if (grid.IsHandleCreated)
            {
                UpdateControlVisibility();
            }
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            getControlArea();
            foreach (var policy in _policies)
            {
                policy.CollectButtons(buttons);
            }
        }

        internal override void DisposeCell()
        {
            _control.Dispose();
        }

        internal override void OnBackColorChanged()
        {
            base.OnBackColorChanged();
            if (_isHosted)
            {
                AssignControlBackColor();
            }
        }

        internal override void OnVisibleChanged()
        {
            if (_isHosted && Grid != null && Grid.IsHandleCreated)
            {
                UpdateControlVisibility();
            }
            base.OnVisibleChanged();
        }

        /// <summary>Gives the editor the tooltip of the cell (or of its row).</summary>
        internal void UpdateControlToolTip()
        {
            var grid = Grid;
            if (!_isHosted || grid == null)
            {
                return;
            }
            var tooltip = EffectiveTooltip;
            if (string.IsNullOrEmpty(tooltip))
            {
                grid.RemoveToolTip(_control);
            }
            else
            {
                grid.SetToolTip(_control, tooltip);
            }
        }

        /// <summary>The area left for the editor, in content coordinates; also places the policies.</summary>
        private Rectangle getControlArea()
        {
            var bounds = ContentBounds;
            var area = new Rectangle(
                bounds.X + Padding.Left + IndentPixels,
                bounds.Y + Padding.Top,
                Math.Max(0, bounds.Width - 1 - Padding.Horizontal - IndentPixels),
                Math.Max(0, bounds.Height - 1 - Padding.Vertical));
            foreach (var policy in _policies)
            {
                policy.Reserve(ref area);
            }
            return area;
        }

        private int getControlPreferredHeight()
        {
            int height = _control.GetPreferredSize(Size.Empty).Height;
            return height > 0 ? height : _control.Height;
        }

        private static Rectangle align(Rectangle area, Size size, ContentAlignment alignment)
        {
            int x;
            int y;
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    x = area.X + (area.Width - size.Width) / 2;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = area.Right - size.Width;
                    break;
                default:
                    x = area.X;
                    break;
            }
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = area.Y;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = area.Bottom - size.Height;
                    break;
                default:
                    y = area.Y + (area.Height - size.Height) / 2;
                    break;
            }
            return new Rectangle(x, y, size.Width, size.Height);
        }

        private void onControlEnter(object sender, EventArgs e)
        {
            Grid?.OnHostedControlEntered(this);
        }

        private void onControlLostFocus(object sender, EventArgs e)
        {
            OnHostedControlLostFocus();
        }

        private void onControlMouseWheel(object sender, MouseEventArgs e)
        {
            if (ParentRow != null && ParentRow.RaiseCellMouseWheel(this, e.Delta))
            {
                var handledArgs = e as HandledMouseEventArgs;
                if (handledArgs != null)
                {
                    handledArgs.Handled = true;
                }
            }
        }
    }
}
