using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Puts a check box before the caption of a group row, typically to switch the group's
    /// settings on and off. <see cref="CheckedChanged"/> is raised for every change of the check
    /// state, by the user or by code.
    /// </summary>
    public class GroupRowCheckPolicy : GroupRowControlPolicyBase
    {
        private readonly System.Windows.Forms.CheckBox _checkBox;

        /// <summary>Creates the policy with an unchecked box.</summary>
        public GroupRowCheckPolicy()
        {
            _checkBox = new System.Windows.Forms.CheckBox
            {
                AutoSize = false,
                Size = new Size(17, 17),
                CheckAlign = ContentAlignment.MiddleCenter,
                Text = string.Empty,
                ThreeState = false,
            };
            _checkBox.CheckStateChanged += onCheckStateChanged;
        }

        /// <summary>Raised when the check state changes.</summary>
        public event EventHandler CheckedChanged;

        /// <summary>The check box on the bar.</summary>
        public System.Windows.Forms.CheckBox CheckBox
        {
            get { return _checkBox; }
        }

        /// <summary>State of the box; <see cref="System.Windows.Forms.CheckState.Indeterminate"/> can be set by code.</summary>
        public CheckState CheckState
        {
            get { return _checkBox.CheckState; }
            set { _checkBox.CheckState = value; }
        }

        /// <summary>Whether the box is checked.</summary>
        public bool IsChecked
        {
            get { return _checkBox.CheckState == CheckState.Checked; }
            set { _checkBox.CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        internal override Control HostedControl
        {
            get { return _checkBox; }
        }

        internal override bool IsPlacedBeforeCaption
        {
            get { return true; }
        }

        private void onCheckStateChanged(object sender, EventArgs e)
        {
            CheckedChanged.InvokeEventHandler(this, EventArgs.Empty);
        }
    }
}
