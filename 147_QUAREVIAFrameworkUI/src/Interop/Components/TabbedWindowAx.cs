using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.Components.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// A window that shows several windows of one kind as tabs. The host drives the tabbed window
    /// as one window; it creates its tabs, hands them the host's callbacks
    /// (<see cref="SetTabViewCallback"/>), forwards launch infos to the tab in front and keeps all
    /// tabs in its archive. The header context menu adds, renames, colours and closes tabs.
    /// </summary>
    /// <remarks>
    /// A tab is completed (and a restored one created) when it is first brought to the front; a tab
    /// that stayed behind for <see cref="TabSleepingTimeout"/> seconds is put to sleep by its
    /// <see cref="ITabViewSleepingStrategy"/> and woken up when it comes to the front again.
    /// </remarks>
    /// <typeparam name="TTabView">Window of a tab.</typeparam>
    /// <typeparam name="TTabViewInterface">Interface through which the host talks to the window.</typeparam>
    public abstract class TabbedWindowAx<TTabView, TTabViewInterface> : WindowAx
        where TTabView : WindowAx, TTabViewInterface, ITabWindowAx, new()
        where TTabViewInterface : class
    {
        private readonly List<TabEntry> _tabs = new List<TabEntry>();
        private readonly TabControl _tabControl;
        private readonly Timer _sleepingTimer;
        private readonly bool _isTabColoringSupported;
        private TabEntry _selectedTab;
        private bool _isInitializationCompleted;
        private bool _isReplicated;
        private byte[] _singleWindowArchive;

        /// <summary>
        /// Creates a tabbed window without tab colours.
        /// </summary>
        protected TabbedWindowAx()
            : this(false)
        {
        }

        /// <summary>
        /// Creates a tabbed window.
        /// </summary>
        /// <param name="isTabColoringSupported">Whether the user may colour the tab headers.</param>
        protected TabbedWindowAx(bool isTabColoringSupported)
        {
            _isTabColoringSupported = isTabColoringSupported;

            SuspendLayout();
            _tabControl = new TabControl { Dock = DockStyle.Fill, ShowToolTips = true, Name = "_tabControl" };
            if (isTabColoringSupported)
            {
                _tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
                _tabControl.DrawItem += onDrawTabHeader;
            }

            _tabControl.SelectedIndexChanged += onSelectedTabIndexChanged;
            _tabControl.MouseUp += onTabHeaderMouseUp;
            Controls.Add(_tabControl);
            ResumeLayout(false);

            TabControlProperties = new TabControlProperties(_tabControl);

            _sleepingTimer = new Timer { Interval = 1000 };
            _sleepingTimer.Tick += onSleepingTimerTick;
        }

        /// <summary>
        /// The first version of the tab window's own archive that belongs to a tabbed window. A
        /// tabbed archive starts with this value; an archive that starts with a lower version byte
        /// is the archive of a single window, saved before the window became tabbed, and is loaded
        /// into one tab.
        /// </summary>
        protected virtual byte VersionOfMovementToTabbedView
        {
            get { return 0; }
        }

        /// <summary>
        /// Name of the tabbed window, for the log.
        /// </summary>
        protected override string InheritorName
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Whether the user may rename tabs.
        /// </summary>
        protected virtual bool IsTabRenamingSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Look of the tab headers.
        /// </summary>
        protected TabControlProperties TabControlProperties { get; private set; }

        /// <summary>
        /// Seconds after which a tab that is not in front goes to sleep; 0 keeps all tabs awake.
        /// </summary>
        protected int TabSleepingTimeout { get; set; }

        /// <summary>
        /// Whether there is a tab in front.
        /// </summary>
        protected bool HasSelectedTabView
        {
            get { return _selectedTab != null; }
        }

        /// <summary>
        /// The tab in front, or null.
        /// </summary>
        protected TTabView SelectedTabView
        {
            get { return _selectedTab == null ? null : _selectedTab.View; }
        }

        /// <summary>
        /// All tabs, in header order.
        /// </summary>
        protected IEnumerable<TTabView> TabViews
        {
            get { return _tabs.Select(tab => tab.View).ToArray(); }
        }

        /// <summary>
        /// Whether <paramref name="tabView"/> sleeps.
        /// </summary>
        protected bool IsTabSleeping(TTabView tabView)
        {
            TabEntry tab = findTab(tabView);
            return tab != null && tab.IsSleeping;
        }

        /// <summary>
        /// Hands a new tab the host's callbacks; the base hands it the tabbed window's own
        /// window callback.
        /// </summary>
        protected virtual void SetTabViewCallback(TTabViewInterface tabView)
        {
            var tab = (TTabView)tabView;
            ((IComponentAxBase)tab).SetCallback(new TabCallback(this, tab));
        }

        /// <summary>
        /// Takes the host's callbacks from a tab that is closed.
        /// </summary>
        protected virtual void ResetTabViewCallback(TTabViewInterface tabView)
        {
            ((IComponentAxBase)(TTabView)tabView).ResetCallback();
        }

        /// <summary>
        /// Called before a new tab is initialized, from its archive (<paramref name="isRestoringFromArchive"/>) or anew.
        /// </summary>
        protected virtual void SetInitContext(bool isRestoringFromArchive, TTabView tabView)
        {
        }

        /// <summary>
        /// Called when a tab is completed after the tabbed window itself was completed.
        /// </summary>
        protected virtual void CompleteTabInitialization(TTabView tabView)
        {
        }

        /// <summary>
        /// Another tab came to the front; <paramref name="deselectedTabView"/> is null for the first one.
        /// </summary>
        protected virtual void OnSelectedTabViewChanged(TTabView deselectedTabView, TTabView selectedTabView)
        {
        }

        /// <summary>
        /// The user renamed a tab.
        /// </summary>
        protected virtual void OnTabTitleChanged(TTabView tabToRename, string newTabName)
        {
        }

        /// <summary>
        /// Creates the sleeping strategy of a tab; a <see cref="DeferredWindowAx"/> tab releases its
        /// content, any other tab never sleeps (null).
        /// </summary>
        protected virtual ITabViewSleepingStrategy CreateSleepingStrategy(TTabView tabViewAx)
        {
            var deferredWindow = tabViewAx as DeferredWindowAx;
            return deferredWindow == null ? null : new DeferredWindowSleepingStrategy(deferredWindow);
        }

        /// <summary>
        /// Renames the tab at <paramref name="index"/>; an index out of range is logged.
        /// </summary>
        protected virtual void SetTabTitle(int index, string title)
        {
            if (index < 0 || index >= _tabs.Count)
            {
                Log.Error("[{0}.SetTabTitle] Invalid tab index: {1}, total tabs: {2}.", InheritorName, index, _tabs.Count);
                return;
            }

            TabEntry tab = _tabs[index];
            OnTabTitleChanged(tab.View, title);
            updateTabHeader(tab);
            OnStateChanged();
        }

        /// <summary>
        /// Adds a tab and brings it to the front: an empty one (<paramref name="openDefault"/>) or
        /// one with the launch info of the tab in front.
        /// </summary>
        protected virtual TTabView AddNewTab2(bool openDefault)
        {
            var launchInfo = new LaunchInfoAx();
            if (!openDefault && _selectedTab != null)
            {
                ((IComponentAxBase)_selectedTab.View).FillLaunchInfo(launchInfo);
            }

            TabEntry tab = createTab(false);
            ((IComponentAxBase)tab.View).Initialize(launchInfo);
            selectTab(tab);
            OnStateChanged();
            return tab.View;
        }

        /// <summary>
        /// A new tabbed window gets one tab, initialized with the launch info.
        /// </summary>
        protected override void Initialize(ILaunchInfoAx launchInfoAx)
        {
            base.Initialize(launchInfoAx);

            TabEntry tab = createTab(false);
            ((IComponentAxBase)tab.View).Initialize(launchInfoAx);
            selectTab(tab);
        }

        /// <summary>
        /// Recognizes the archive of a single window saved before the window became tabbed.
        /// </summary>
        protected override void OnLoadFromArchive(bool isReplicated, byte[] data)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(data, "data");
            _isReplicated = isReplicated;
            if (data.Length > 0 && data[0] < VersionOfMovementToTabbedView)
            {
                Log.Info("[{0}.OnLoadFromArchive] Archive of a single window (version {1}); it is loaded into one tab.", InheritorName, data[0]);
                _singleWindowArchive = data;
            }

            base.OnLoadFromArchive(isReplicated, data);
        }

        /// <summary>
        /// Completes the tab in front; the others are completed when they come to the front.
        /// </summary>
        protected override void CompleteInitialization()
        {
            base.CompleteInitialization();
            _isInitializationCompleted = true;

            if (_selectedTab != null)
            {
                completeTab(_selectedTab, false);
                _selectedTab.View.Activate();
            }

            _sleepingTimer.Start();
        }

        /// <summary>
        /// Writes the marker version, the window's archive, the tabs' archives (and colours) and
        /// the index of the tab in front.
        /// </summary>
        protected override void Serialize(IBitWriter writer)
        {
            writer.WriteByte(VersionOfMovementToTabbedView);
            base.Serialize(writer);

            writer.WriteInt32(_tabs.Count);
            foreach (TabEntry tab in _tabs)
            {
                writer.WriteCountedByteArray(((IComponentAxBase)tab.View).SaveToArchive());
                if (_isTabColoringSupported)
                {
                    writer.WriteBool(tab.Color.HasValue);
                    writer.WriteColor(tab.Color ?? Color.Empty);
                }
            }

            writer.WriteInt32(_selectedTab == null ? -1 : _tabs.IndexOf(_selectedTab));
        }

        /// <summary>
        /// Reads what <see cref="Serialize"/> wrote and creates the tabs from their archives.
        /// </summary>
        protected override void Deserialize(IBitReader reader)
        {
            if (_singleWindowArchive != null)
            {
                byte[] data = _singleWindowArchive;
                _singleWindowArchive = null;
                selectTab(loadTab(data));
                return;
            }

            reader.ReadByte();
            base.Deserialize(reader);

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TabEntry tab = loadTab(reader.ReadCountedByteArray());
                if (_isTabColoringSupported)
                {
                    bool hasColor = reader.ReadBool();
                    Color color = reader.ReadColor();
                    tab.Color = hasColor ? color : (Color?)null;
                }
            }

            int selectedIndex = reader.ReadInt32();
            if (_tabs.Count > 0)
            {
                selectTab(_tabs[selectedIndex >= 0 && selectedIndex < _tabs.Count ? selectedIndex : 0]);
            }
        }

        /// <inheritdoc />
        protected override void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            base.UpdateLaunchInfo(launchInfoAx);
            if (_selectedTab != null)
            {
                ((IComponentAxBase)_selectedTab.View).UpdateLaunchInfo(launchInfoAx);
            }
        }

        /// <inheritdoc />
        protected override void FillLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            base.FillLaunchInfo(launchInfoAx);
            if (_selectedTab != null)
            {
                ((IComponentAxBase)_selectedTab.View).FillLaunchInfo(launchInfoAx);
            }
        }

        /// <inheritdoc />
        protected override void OnDocumentIdChanged(long oldDocumentId, long newDocumentId)
        {
            base.OnDocumentIdChanged(oldDocumentId, newDocumentId);
            foreach (TabEntry tab in _tabs)
            {
                ((IComponentAxBase)tab.View).SetDocumentId(newDocumentId);
            }
        }

        /// <inheritdoc />
        protected override void OnWindowFrameChanged()
        {
            base.OnWindowFrameChanged();
            foreach (TabEntry tab in _tabs)
            {
                ((IComponentAxBase)tab.View).SetFrameNumber(FrameNumber);
            }
        }

        /// <inheritdoc />
        protected override Size GetFitSize()
        {
            if (_selectedTab == null)
            {
                return base.GetFitSize();
            }

            Size tabSize = ((IComponentAxBase)_selectedTab.View).GetFitSize();
            Rectangle display = _tabControl.DisplayRectangle;
            return new Size(tabSize.Width + _tabControl.Width - display.Width, tabSize.Height + _tabControl.Height - display.Height);
        }

        /// <inheritdoc />
        protected override void OnPreClose()
        {
            foreach (TabEntry tab in _tabs)
            {
                ((IComponentAxBase)tab.View).PreClose();
            }

            base.OnPreClose();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sleepingTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        private TabEntry createTab(bool isRestoringFromArchive)
        {
            var view = new TTabView();
            SetInitContext(isRestoringFromArchive, view);

            var tab = new TabEntry(view, new TabPage { Padding = Padding.Empty });
            tab.SleepingStrategy = CreateSleepingStrategy(view);
            SetTabViewCallback(view);

            view.Dock = DockStyle.Fill;
            tab.Page.Controls.Add(view);
            _tabs.Add(tab);
            _tabControl.TabPages.Add(tab.Page);
            updateTabHeader(tab);
            return tab;
        }

        private TabEntry loadTab(byte[] archive)
        {
            TabEntry tab = createTab(true);
            ((IComponentAxBase)tab.View).LoadFromArchive(_isReplicated, archive);
            updateTabHeader(tab);
            return tab;
        }

        private void removeTab(TabEntry tab)
        {
            QUAREVIAUtils.Verify(_tabs.Count > 1, "The last tab can't be closed.");

            int index = _tabs.IndexOf(tab);
            if (tab == _selectedTab)
            {
                selectTab(_tabs[index == 0 ? 1 : index - 1]);
            }

            ResetTabViewCallback(tab.View);
            ((IComponentAxBase)tab.View).PreClose();
            _tabs.Remove(tab);
            _tabControl.TabPages.Remove(tab.Page);
            tab.Page.Dispose();
            OnStateChanged();
        }

        private void selectTab(TabEntry tab)
        {
            TabEntry deselectedTab = _selectedTab;
            if (tab == deselectedTab)
            {
                return;
            }

            if (deselectedTab != null)
            {
                deselectedTab.DeselectionTime = DateTime.UtcNow;
                if (deselectedTab.IsCompleted && !deselectedTab.IsSleeping)
                {
                    deselectedTab.View.Deactivate();
                }
            }

            _selectedTab = tab;
            if (_tabControl.SelectedTab != tab.Page)
            {
                _tabControl.SelectedTab = tab.Page;
            }

            if (_isInitializationCompleted)
            {
                completeTab(tab, true);
            }

            OnSelectedTabViewChanged(deselectedTab == null ? null : deselectedTab.View, tab.View);

            if (_isInitializationCompleted)
            {
                tab.View.Activate();
                OnStateChanged();
            }

            ChangeTitle(tab.ShortTitle, tab.FullTitle);
        }

        /// <summary>
        /// Completes a tab not yet completed and wakes a sleeping one.
        /// </summary>
        private void completeTab(TabEntry tab, bool isAfterStartup)
        {
            if (!tab.IsCompleted)
            {
                ((IComponentAxBase)tab.View).CompleteInitialization();
                tab.IsCompleted = true;
                if (isAfterStartup)
                {
                    CompleteTabInitialization(tab.View);
                }
            }

            if (tab.IsSleeping && tab.SleepingStrategy.WakeUp())
            {
                tab.IsSleeping = false;
            }
        }

        private TabEntry findTab(TTabView view)
        {
            return _tabs.FirstOrDefault(tab => tab.View == view);
        }

        private void updateTabHeader(TabEntry tab)
        {
            tab.Page.Text = tab.View.TabTitle ?? string.Empty;
            IList<Pair<FontStyle, string>> tooltip = tab.View.TabTooltip;
            tab.Page.ToolTipText = tooltip == null ? string.Empty : string.Join(Environment.NewLine, tooltip.Select(line => line.Second).ToArray());
        }

        private void onSelectedTabIndexChanged(object sender, EventArgs e)
        {
            int index = _tabControl.SelectedIndex;
            if (index >= 0 && index < _tabs.Count)
            {
                MethodUtil.TryInvokeAndLogOnError(() => selectTab(_tabs[index]), "Failed to bring tab {0} to the front.", index);
            }
        }

        private void onSleepingTimerTick(object sender, EventArgs e)
        {
            if (TabSleepingTimeout <= 0)
            {
                return;
            }

            foreach (TabEntry tab in _tabs)
            {
                if (tab != _selectedTab && tab.IsCompleted && !tab.IsSleeping && tab.SleepingStrategy != null
                    && (DateTime.UtcNow - tab.DeselectionTime).TotalSeconds >= TabSleepingTimeout)
                {
                    TabEntry sleepingTab = tab;
                    MethodUtil.TryInvokeAndLogOnError(() => sleepingTab.IsSleeping = sleepingTab.SleepingStrategy.Sleep(), "Failed to put tab '{0}' to sleep.", tab.Page.Text);
                }
            }
        }

        private void onTabHeaderMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            TabEntry tab = _tabs.Where((entry, index) => _tabControl.GetTabRect(index).Contains(e.Location)).FirstOrDefault();
            if (tab == null)
            {
                return;
            }

            var menu = new ContextMenuStrip();
            menu.Items.Add("New Tab", null, (s, a) => AddNewTab2(true));
            if (IsTabRenamingSupported)
            {
                menu.Items.Add("Rename Tab...", null, (s, a) => renameTab(tab));
            }

            if (_isTabColoringSupported)
            {
                menu.Items.Add("Tab Color...", null, (s, a) => colorTab(tab));
            }

            if (_tabs.Count > 1)
            {
                menu.Items.Add("Close Tab", null, (s, a) => removeTab(tab));
            }

            menu.Closed += (s, a) => BeginInvoke((MethodInvoker)menu.Dispose);
            menu.Show(_tabControl, e.Location);
        }

        private void renameTab(TabEntry tab)
        {
            using (var form = new Form { Text = "Rename Tab", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(260, 60), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            using (var textBox = new TextBox { Text = tab.Page.Text, Location = new Point(8, 8), Width = 244 })
            using (var okButton = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(96, 32) })
            using (var cancelButton = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(177, 32) })
            {
                form.Controls.AddRange(new Control[] { textBox, okButton, cancelButton });
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    SetTabTitle(_tabs.IndexOf(tab), textBox.Text);
                }
            }
        }

        private void colorTab(TabEntry tab)
        {
            using (var dialog = new ColorDialog { Color = tab.Color ?? SystemColors.Control })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    tab.Color = dialog.Color;
                    _tabControl.Invalidate();
                    OnStateChanged();
                }
            }
        }

        private void onDrawTabHeader(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= _tabs.Count)
            {
                return;
            }

            TabEntry tab = _tabs[e.Index];
            Color backColor = tab.Color ?? SystemColors.Control;
            using (var brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }

            TextRenderer.DrawText(e.Graphics, tab.Page.Text, Font, e.Bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        /// <summary>
        /// A tab: its window, header page, sleeping strategy and state.
        /// </summary>
        private sealed class TabEntry
        {
            public TabEntry(TTabView view, TabPage page)
            {
                View = view;
                Page = page;
                ShortTitle = string.Empty;
                FullTitle = string.Empty;
                DeselectionTime = DateTime.UtcNow;
            }

            public TTabView View { get; private set; }

            public TabPage Page { get; private set; }

            public ITabViewSleepingStrategy SleepingStrategy { get; set; }

            public bool IsCompleted { get; set; }

            public bool IsSleeping { get; set; }

            public DateTime DeselectionTime { get; set; }

            public Color? Color { get; set; }

            public string ShortTitle { get; set; }

            public string FullTitle { get; set; }
        }

        /// <summary>
        /// The window callback of a tab: the tab's header follows its title, and what the tab in
        /// front tells goes on to the host as the tabbed window's own.
        /// </summary>
        private sealed class TabCallback : IWindowAxCallback
        {
            private readonly TabbedWindowAx<TTabView, TTabViewInterface> _owner;
            private readonly TTabView _view;

            public TabCallback(TabbedWindowAx<TTabView, TTabViewInterface> owner, TTabView view)
            {
                _owner = owner;
                _view = view;
            }

            public void ChangeTitle(string shortTitle, string fullTitle)
            {
                TabEntry tab = _owner.findTab(_view);
                if (tab == null)
                {
                    return;
                }

                tab.ShortTitle = shortTitle ?? string.Empty;
                tab.FullTitle = fullTitle ?? string.Empty;
                _owner.updateTabHeader(tab);
                if (tab == _owner._selectedTab)
                {
                    _owner.ChangeTitle(tab.ShortTitle, tab.FullTitle);
                }
            }

            public void ChangeMinMaxSize(Size minimumSize, Size maximumSize)
            {
                if (isSelected())
                {
                    _owner.ChangeMinMaxSize(minimumSize, maximumSize);
                }
            }

            public void SetSize(Size size)
            {
                if (isSelected())
                {
                    _owner.SetSize(size);
                }
            }

            public void OnStateChanged()
            {
                _owner.OnStateChanged();
            }

            public void OnLaunchInfoChanged()
            {
                if (isSelected())
                {
                    _owner.OnLaunchInfoChanged();
                }
            }

            public bool UseGlobalColors
            {
                get { return _owner.UseGlobalColors; }
            }

            public void ShowPreferences()
            {
                _owner.ShowPreferences();
            }

            public void OnNewWindowOpening(WindowCodeAx windowCode, byte[] archive, CreateWindowModeAx createMode, UpdateWindowModeAx updateMode)
            {
                _owner.OnNewWindowOpening(windowCode, archive, createMode, updateMode);
            }

            private bool isSelected()
            {
                return _owner._selectedTab != null && _owner._selectedTab.View == _view;
            }
        }
    }
}
