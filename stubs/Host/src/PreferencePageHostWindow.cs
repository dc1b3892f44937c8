// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// preferences window showing one preference page component, with the buttons that apply its changes.

using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Shows a preference page (the system-wide preferences of its group) with OK, Cancel and Apply;
    /// Apply is enabled once the page tells it was modified, OK applies and closes.
    /// </summary>
    public sealed class PreferencePageHostWindow : Form, IPreferencePageAxCallback
    {
        private readonly string _componentName;
        private readonly IPreferencePageAx _page;
        private readonly Button _apply;

        /// <summary>Shows the created page; it is initialized for the system-wide instance of the group named after it.</summary>
        internal PreferencePageHostWindow(string componentName, IPreferencePageAx page)
        {
            _componentName = componentName;
            _page = QUAREVIAUtils.EnsureArgumentNotNull(page, "page");
            Text = string.Format("{0} - Preferences - {1}", BrandingHelper.Instance.ProductName, componentName);

            var control = (Control)page;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            _apply = new Button { Text = "Apply", Enabled = false };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            _apply.Click += (sender, e) => apply();
            ok.Click += (sender, e) =>
            {
                apply();
                Close();
            };
            cancel.Click += (sender, e) => Close();
            buttons.Controls.AddRange(new Control[] { _apply, cancel, ok });
            Controls.Add(control);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            _page.SetCallback(this);
            _page.Initialize(Guid.Empty, componentName);
            ClientSize = new Size(Math.Max(control.Width, 480), Math.Max(control.Height, 320) + 40);
            control.Dock = DockStyle.Fill;
        }

        /// <summary>Whether the page was modified since it was last applied.</summary>
        public bool IsModified { get; private set; }

        /// <inheritdoc />
        public void OnModified()
        {
            IsModified = true;
            _apply.Enabled = true;
        }

        /// <inheritdoc />
        public void OnGlobalColorsApplied()
        {
            Log.Info("[PreferencePageHostWindow.OnGlobalColorsApplied] '{0}' applied the global colours.", _componentName);
        }

        /// <inheritdoc />
        public void OnGlobalFontsApplied()
        {
            Log.Info("[PreferencePageHostWindow.OnGlobalFontsApplied] '{0}' applied the global fonts.", _componentName);
        }

        private void apply()
        {
            _page.Apply();
            IsModified = false;
            _apply.Enabled = false;
        }
    }
}
