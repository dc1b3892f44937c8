using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    /// <summary>
    /// A Label control that simulates the behavior of a link label.
    /// </summary>
    /// <remarks>
    /// Yes, it's possible to use LinkLabel control for the different purposes. 
    /// But this class is possible to use in the small tables, because LinkLabel without text shows 
    /// a black rectangular instead of the field. That appearance is not so good.
    /// </remarks>

    internal class OrderSizeLabel : Label
    {
        /// <summary>
        /// Holds components owned by this control, so that Dispose releases them along with the
        /// label.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public OrderSizeLabel()
        {
            initializeComponent();
            // All three colours start as the default fore colour, so the label looks like a plain
            // label until a caller sets them.
            _hoveredLinkColor = DefaultForeColor;
            _normalLinkColor = DefaultForeColor;
            _pressedLinkColor = DefaultForeColor;
            _isHovered = false;
            _isPressed = false;
        }

        #region Properties definition

        /// <summary>
        /// Color of "link" label in the hovered mode.
        /// </summary>
        public Color HoveredLinkColor
        {
            get => _hoveredLinkColor;
            set => setPropertyAffectingLinkColor(ref _hoveredLinkColor, value);
        }

        /// <summary>
        /// Color of "link" label in the non-pressed mode.
        /// </summary>
        public Color NormalLinkColor
        {
            get => _normalLinkColor;
            set => setPropertyAffectingLinkColor(ref _normalLinkColor, value);
        }

        /// <summary>
        /// Color of "link" label in the pressed mode.
        /// </summary>
        public Color PressedLinkColor
        {
            get => _pressedLinkColor;
            set => setPropertyAffectingLinkColor(ref _pressedLinkColor, value);
        }

        /// <summary>
        /// The flag that informs that the control is hovered by the user. 
        /// </summary>
        /// <remarks>
        /// The property is read-only. The value of the flag is changed automatically by the mouse event handlers.
        /// </remarks>
        public bool IsHovered
        {
            get => _isHovered;
            protected set
            {
                // The font is rebuilt only on an actual change, so repeated hover events do not
                // allocate a new Font each time.
                if (setPropertyAffectingLinkColor(ref _isHovered, value))
                {
                    updateLinkFont();
                }
            }
        }

        /// <summary>
        /// The flag that informs that the control is capturing the mouse's left button by the user. 
        /// </summary>
        /// <remarks>
        /// The property is read-only. The value of the flag is changed automatically by OnMouseDown()/OnMouseUp() event handlers.
        /// </remarks>
        public bool IsPressed
        {
            get => _isPressed;
            // Pressing does not touch the font; only the hover state adds or removes the
            // underline.
            protected set => setPropertyAffectingLinkColor(ref _isPressed, value);
        }

        #endregion
        #region Properties backends

        private Color _hoveredLinkColor;
        private Color _normalLinkColor;
        private Color _pressedLinkColor;
        private bool _isHovered;
        private bool _isPressed;

        #endregion

        #region Events

        /// <summary>
        /// A public delegate field rather than an event, so any holder of the control can replace
        /// or invoke it directly.
        /// </summary>
        public EventHandler LinkClicked;

        #endregion

        #region Private code

        private void initializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Changes of the foreground color of the text's symbols.
        /// </summary>
        private void updateLinkColor()
        {
            // Hover takes priority: when not hovered the normal colour is shown even while the
            // button is held down.
            if (!_isHovered)
            {
                this.ForeColor = _normalLinkColor;
                return;
            }

            if (_isPressed)
            {
                this.ForeColor = _pressedLinkColor;
                return;
            }

            this.ForeColor = _hoveredLinkColor;
        }

        /// <summary>
        /// Changes of the font style.
        /// It helps to emulate visual effects of the "link" label.
        /// </summary>
        private void updateLinkFont()
        {
            // Builds a new Font from the current one, keeping its family and size and swapping
            // only the style.
            this.Font = new Font(this.Font, _isHovered ? FontStyle.Underline : FontStyle.Regular);
        }

        /// <summary>
        /// Helper method for the change of property of the control and automatic refreshing the "simulated" link label.
        /// </summary>
        /// <param name="curVal">reference to the field of backend of the property</param>
        /// <param name="newVal">new value of the property</param>
        /// <returns>flag informing if the value was changed</returns>
        private bool setPropertyAffectingLinkColor<T>(ref T curVal, T newVal)
        {
            // object.Equals also handles a reference-type T whose current value is null; equal
            // values cause no repaint.
            if (!object.Equals(curVal, newVal))
            {
                curVal = newVal;
                updateLinkColor();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Default dispose implementation 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // Hover is set only after the system hover delay, so a quick pass over the label does
            // not underline it.
            IsHovered = true;
            base.OnMouseHover(e);
        }

        /// <summary>
        /// Track of the mouse moving out of the control' area.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            IsHovered = false;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            IsPressed = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // While the button is held, the hover state follows the pointer; a release outside
            // does not fire a click (see OnMouseUp).
            if (IsPressed)
            {
                IsHovered = ClientRectangle.Contains(e.Location);
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Handler of the "mouse button up" event.
        /// </summary>
        /// <remarks>
        /// Returns to the normal state and fires LinkClicked event 
        /// if the control is capturing the mouse and the mouse's left button on it.
        /// </remarks>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Computed before IsPressed is cleared, because a click needs the press to have begun
            // on this label.
            var eventFired = IsPressed && ClientRectangle.Contains(e.Location) && e.Button == MouseButtons.Left;

            IsPressed = false;

            base.OnMouseUp(e);

            // this call should be after base.OnMouseUp() to do anything with the "editable" cell 
            // before the data grid view will start the edit session.
            if (eventFired)
            {
                // LinkClicked may be null when nothing is attached.
                EventsHelper.SafeInvoke(LinkClicked, new object[] { this, EventArgs.Empty });
            }
        }

        #endregion
    }
}
