using System;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>Puts a captioned button at the right end of a group row bar (e.g. "Reset").</summary>
    public class GroupRowButtonPolicy : GroupRowControlPolicyBase
    {
        private readonly QUAREVIA.Framework.UI.Controls.Button.Button _button;

        /// <summary>Creates the policy with a button showing <paramref name="caption"/>.</summary>
        public GroupRowButtonPolicy(string caption)
        {
            _button = new QUAREVIA.Framework.UI.Controls.Button.Button { Text = caption ?? string.Empty };
            _button.Click += OnButtonClick;
        }

        /// <summary>Raised when the button is clicked.</summary>
        public event EventHandler ButtonClicked;

        /// <summary>The button on the bar.</summary>
        public QUAREVIA.Framework.UI.Controls.Button.Button Button
        {
            get { return _button; }
        }

        /// <summary>Whether the button can be clicked.</summary>
        public bool IsButtonEnabled
        {
            get { return _button.Enabled; }
            set { _button.Enabled = value; }
        }

        internal override Control HostedControl
        {
            get { return _button; }
        }

        /// <summary>Gives the button the look of <paramref name="appearanceStyle"/>.</summary>
        public void SetAppearanceStyle(AppearanceStyle appearanceStyle)
        {
            _button.Appearance = appearanceStyle;
        }

        /// <summary>Handles a click of the button; the base raises <see cref="ButtonClicked"/>.</summary>
        protected virtual void OnButtonClick(object sender, EventArgs e)
        {
            ButtonClicked.InvokeEventHandler(this, EventArgs.Empty);
        }
    }
}
