// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// dialog changing the export/import information of the user's components (name, creator, permissions).

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Shows the host's "change component information" dialog over the components of the host's
    /// store (<see cref="HostDIOFacade"/>): the components on the left, the information of the
    /// selected one on the right; OK stores the changes.
    /// </summary>
    public sealed class HostDIODialogsUtility : IDIODialogsUtility
    {
        private readonly HostDIOFacade _store;

        /// <summary>
        /// Creates the dialogs of the host's store.
        /// </summary>
        public HostDIODialogsUtility(HostDIOFacade store)
        {
            _store = QUAREVIAUtils.EnsureArgumentNotNull(store, "store");
        }

        /// <inheritdoc />
        public void ShowChangeInfoDialog(bool isModal)
        {
            show(_store.GetAllComponents(), isModal);
        }

        /// <inheritdoc />
        public void ShowChangeInfoDialogForComponent(Guid componentId, bool isModal)
        {
            show(new[] { componentId }, isModal);
        }

        private void show(IEnumerable<Guid> componentIds, bool isModal)
        {
            List<DIOComponentGeneralInfo> infos = componentIds.Where(_store.DoesComponentExist).Select(_store.GetGeneralInfo).ToList();
            var dialog = new Form
            {
                Text = "Change Component Information",
                Size = new Size(640, 420),
                StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false,
                MinimizeBox = false,
            };
            var list = new ListBox { Dock = DockStyle.Left, Width = 220, DisplayMember = "Name", IntegralHeight = false };
            var grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            dialog.Controls.Add(grid);
            dialog.Controls.Add(list);
            dialog.Controls.Add(buttons);
            dialog.AcceptButton = ok;
            dialog.CancelButton = cancel;

            list.SelectedIndexChanged += (s, e) => grid.SelectedObject = list.SelectedItem;
            list.Items.AddRange(infos.Cast<object>().ToArray());
            if (infos.Count > 0)
            {
                list.SelectedIndex = 0;
            }

            dialog.FormClosed += (s, e) =>
            {
                if (dialog.DialogResult == DialogResult.OK)
                {
                    infos.ForEach(_store.SetGeneralInfo);
                }

                dialog.Dispose();
            };

            Log.Info("[HostDIODialogsUtility.show] Information of {0} component(s) shown ({1}).", infos.Count, isModal ? "modal" : "modeless");
            if (isModal)
            {
                dialog.ShowDialog(Form.ActiveForm);
            }
            else
            {
                ok.Click += (s, e) => dialog.Close();
                cancel.Click += (s, e) => dialog.Close();
                dialog.Show(Form.ActiveForm);
            }
        }
    }
}
