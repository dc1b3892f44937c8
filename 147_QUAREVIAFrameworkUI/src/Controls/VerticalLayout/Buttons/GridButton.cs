using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons
{
    /// <summary>
    /// A small button painted by the grid inside a cell or a group row (not a window of its own):
    /// an image, a hot look under the mouse, a pressed look, and optionally a toggled look in the
    /// grid's toggle colours. Clicking it raises the click event of the element that owns it.
    /// </summary>
    public class GridButton : GridElement
    {
        private static readonly Color HotBackColor = Color.FromArgb(60, 255, 255, 255);
        private static readonly Color PressedBackColor = Color.FromArgb(60, 0, 0, 0);
        private static readonly Color BorderColor = Color.FromArgb(140, 140, 140);

        private readonly GridElement _owner;
        private Image _image;
        private bool _enabled = true;
        private bool _isToggled;

        internal GridButton(GridElement owner, Image image)
        {
            _owner = owner.EnsureArgumentNotNull(nameof(owner));
            _image = image;
        }

        /// <summary>The cell or row the button belongs to.</summary>
        public GridElement Owner
        {
            get { return _owner; }
        }

        /// <inheritdoc />
        public override VerticalGridControl Grid
        {
            get { return _owner.Grid; }
        }

        /// <inheritdoc />
        public override Rectangle Bounds
        {
            get
            {
                var grid = Grid;
                if (grid == null || ContentBounds.IsEmpty || _owner.Bounds.IsEmpty)
                {
                    return Rectangle.Empty;
                }
                return grid.ContentToClient(ContentBounds);
            }
        }

        /// <summary>Image painted on the button.</summary>
        internal Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                Invalidate();
            }
        }

        /// <summary>Text painted when the button has no image.</summary>
        internal string Text { get; set; }

        /// <summary>Whether the button can be clicked.</summary>
        internal bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                Invalidate();
            }
        }

        /// <summary>Whether the button is painted as toggled (pressed in).</summary>
        internal bool IsToggled
        {
            get { return _isToggled; }
            set
            {
                if (_isToggled == value)
                {
                    return;
                }
                _isToggled = value;
                Invalidate();
            }
        }

        /// <summary>Rectangle in grid content coordinates, set by the owner's layout; empty hides the button.</summary>
        internal Rectangle ContentBounds { get; set; }

        /// <summary>Raised when the button is clicked.</summary>
        internal event EventHandler Click;

        internal void PerformClick()
        {
            if (_enabled && Visible)
            {
                Click.InvokeEventHandler(this, EventArgs.Empty);
            }
        }

        internal override void OnVisibleChanged()
        {
            Invalidate();
            Grid?.PerformGridLayout();
        }

        internal override void OnTooltipChanged()
        {
            base.OnTooltipChanged();
            Grid?.OnElementTooltipChanged(this);
        }

        internal void Paint(Graphics graphics, bool isHot, bool isPressed)
        {
            var grid = Grid;
            var bounds = Bounds;
            if (grid == null || bounds.IsEmpty || !Visible)
            {
                return;
            }

            Color back = Color.Empty;
            if (_isToggled)
            {
                back = isHot ? grid.ButtonMouseOverPressedToggledBackColor : grid.ButtonPressedToggleBackColor;
            }
            else if (isPressed && _enabled)
            {
                back = PressedBackColor;
            }
            else if (isHot && _enabled)
            {
                back = HotBackColor;
            }
            if (!back.IsEmpty)
            {
                using (var brush = new SolidBrush(back))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }
            if ((_isToggled || isHot || isPressed) && _enabled)
            {
                using (var pen = new Pen(BorderColor))
                {
                    graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }

            if (_image != null)
            {
                var imageBounds = new Rectangle(
                    bounds.X + (bounds.Width - _image.Width) / 2,
                    bounds.Y + (bounds.Height - _image.Height) / 2,
                    _image.Width,
                    _image.Height);
                if (_enabled)
                {
                    graphics.DrawImage(_image, imageBounds);
                }
                else
                {
                    System.Windows.Forms.ControlPaint.DrawImageDisabled(graphics, _image, imageBounds.X, imageBounds.Y, Color.Transparent);
                }
            }
            else if (!string.IsNullOrEmpty(Text))
            {
                TextRenderer.DrawText(graphics, Text, grid.GetFontVariation(FontStyle.Bold), bounds,
                    _enabled ? grid.ForeColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
        }
    }
}
