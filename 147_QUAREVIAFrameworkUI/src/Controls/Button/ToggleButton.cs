using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Button
{
    /// <summary>
    /// A button that stays pushed in after a click and is released by the next one.
    /// </summary>
    public class ToggleButton : Button
    {
        private bool _isPressed;

        /// <summary>
        /// Occurs when <see cref="IsPressed"/> changes.
        /// </summary>
        public event EventHandler PressedChanged;

        /// <summary>
        /// Gets or sets whether the button is pushed in.
        /// </summary>
        public bool IsPressed
        {
            get { return _isPressed; }
            set
            {
                if (_isPressed == value)
                {
                    return;
                }

                _isPressed = value;
                State = value ? ButtonState.Pushed : (Enabled ? ButtonState.Normal : ButtonState.Disabled);
                EventsHelper.InvokeEventHandler(PressedChanged, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Pushes the button in or releases it, then raises Click.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            IsPressed = !IsPressed;
            base.OnClick(e);
        }
    }
}
