// Stand-in for the native host application (not part of this code and not rebuilt): the host's window
// of the user's symbol groups, which opens the symbol-group editor (part 097 over 116) and is its host
// (ISymbolGroupHost).

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.SymbolGroup.COMContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Lists the groups the host keeps; its buttons open the editor on a new group or on the chosen
    /// one. The editor stores, renames and deletes groups through this host, which resolves the
    /// typed symbols against its market data and answers on its own thread, as the host answers
    /// asynchronously.
    /// </summary>
    public sealed class SymbolGroupHostWindow : Form, ISymbolGroupHost
    {
        private readonly string _componentName;
        private readonly ISymbolGroup _editor;
        private readonly HostSymbolGroups _groups;
        private readonly ListBox _groupList;
        private readonly Label _statusLabel;

        /// <summary>
        /// Creates the window over a created editor and becomes its host.
        /// </summary>
        internal SymbolGroupHostWindow(string componentName, ISymbolGroup editor, HostSymbolGroups groups)
        {
            _componentName = componentName;
            _editor = editor;
            _groups = groups;

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(360, 260);
            _groupList = new ListBox { Location = new Point(12, 12), Size = new Size(220, 200), IntegralHeight = false };
            _groupList.DoubleClick += (sender, e) => ShowGroup((string)_groupList.SelectedItem);
            var newButton = new Button { Text = "New group...", Location = new Point(244, 12), Size = new Size(104, 26) };
            newButton.Click += (sender, e) => ShowNewGroup();
            var editButton = new Button { Text = "Edit group...", Location = new Point(244, 46), Size = new Size(104, 26) };
            editButton.Click += (sender, e) => ShowGroup((string)_groupList.SelectedItem);
            _statusLabel = new Label { Location = new Point(12, 222), Size = new Size(336, 30) };
            Controls.AddRange(new Control[] { _groupList, newButton, editButton, _statusLabel });

            _editor.SetHost(this);
            _groups.Changed += groupsChanged;
            showGroups();
        }

        /// <summary>The last thing the host was asked to do (a trading window opened, the editor closed).</summary>
        public string Status
        {
            get { return _statusLabel.Text; }
        }

        /// <summary>Opens the editor on a new group.</summary>
        public void ShowNewGroup()
        {
            _editor.ShowNewGroup();
        }

        /// <summary>Opens the editor on the group of that name (nothing when none is chosen).</summary>
        public void ShowGroup(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return;
            }

            var group = new GroupInfo { Name = groupName };
            _editor.ShowExistingGroup(ref group);
        }

        #region ISymbolGroupHost

        /// <inheritdoc />
        public void AddGroup(string groupName, SymbolInfo[] symbols)
        {
            _groups.Add(groupName, symbols);
        }

        /// <inheritdoc />
        public void DeleteGroup(string groupName)
        {
            _groups.Delete(groupName);
        }

        /// <inheritdoc />
        public void ChangeGroup(string groupNameOld, string groupNameNew, SymbolInfo[] symbols)
        {
            _groups.Change(groupNameOld, groupNameNew, symbols);
        }

        /// <inheritdoc />
        public void GetGroupSymbols(string groupName, ref SymbolInfo[] symbols)
        {
            symbols = _groups.GetSymbols(groupName);
        }

        /// <inheritdoc />
        public void GetGroups(ref GroupInfo[] groups)
        {
            groups = _groups.GroupNames.Select(name => new GroupInfo { Name = name }).ToArray();
        }

        /// <summary>
        /// Resolves the symbol against the host's market data and answers through the callback
        /// once this call has returned.
        /// </summary>
        public void AsyncResolveSymbol(bool isCommodity, string proposedName, ISymbolResolutionCallback callback)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(callback, "callback");
            BeginInvoke(new MethodInvoker(() =>
            {
                SymbolInfo symbol;
                string errorMessage;
                if (_groups.Resolve(isCommodity, proposedName, out symbol, out errorMessage))
                {
                    callback.OnSymbolResolved(proposedName, ref symbol);
                }
                else
                {
                    Log.Info("[SymbolGroupHostWindow.AsyncResolveSymbol] '{0}': {1}", proposedName, errorMessage);
                    callback.OnSymbolResolutionFailed(proposedName, ref symbol, errorMessage);
                }
            }));
        }

        /// <inheritdoc />
        public void LaunchTradeInterface(string symbolName)
        {
            Log.Info("[SymbolGroupHostWindow.LaunchTradeInterface] '{0}': trading window for '{1}' asked for.", _componentName, symbolName);
            _statusLabel.Text = string.Format("Trading window asked for {0}.", symbolName);
        }

        /// <inheritdoc />
        public void SymbolGroupFormClosed()
        {
            _statusLabel.Text = "Editor closed.";
            showGroups();
        }

        #endregion

        /// <summary>
        /// The editor is disposed with the host's window.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _groups.Changed -= groupsChanged;
            var disposable = _editor as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

            base.OnFormClosed(e);
        }

        private void groupsChanged(object sender, EventArgs e)
        {
            showGroups();
        }

        private void showGroups()
        {
            object selected = _groupList.SelectedItem;
            _groupList.Items.Clear();
            _groupList.Items.AddRange(_groups.GroupNames.Cast<object>().ToArray());
            if (selected != null && _groupList.Items.Contains(selected))
            {
                _groupList.SelectedItem = selected;
            }
        }
    }
}
