/*
 * Shows a message center window: a category tree on the left filters a message grid, and a
 * read-only body pane below the grid shows the single selected message. The injected grid model
 * supplies rows, filters, sorting, deletion, archiving and statistics, and the form reacts to grid
 * and tree events to keep the unread (bold) styling, the button states and the unread count in the
 * caption up to date. A selected unread message is marked read only after it stays selected for
 * two seconds while the application is focused, using a shared wait handle that any selection
 * change signals. Window bounds, splitter positions, the Subject column width, visibility and the
 * notification flag are saved to an XML preferences file and restored when the form is first
 * shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Splitter;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Framework.UI.Controls.WindowFrame.NodeManagement;
using QUAREVIA.Framework.UI.Gadgets;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;
using QUAREVIA.IM.UI.Widgets.ToastBox;
using QUAREVIA.Messaging.Service.BroadcastMessageProvider;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;
using QUAREVIA.Messaging.Service.SystemLogMessageProvider;
using QUAREVIA.Messaging.UI.Widgets.Properties;
using MessagePriority = QUAREVIA.Messaging.Service.ClientContract.MessagePriority;
using IPreferencesManager = QUAREVIA.Messaging.Service.ClientContract.IPreferencesManager;
using MessageEventArgs = QUAREVIA.Messaging.Service.ClientContract.Events.MessageEventArgs;
using LocalPreferencesChangedEventArgs = QUAREVIA.Messaging.Service.ClientContract.Events.LocalPreferencesChangedEventArgs;

namespace QUAREVIA.Messaging.UI.Widgets
{
	public partial class MessageCenterForm : WindowFrame,
		IConsumer<IMessageGridModel>, IConsumer<IICCommandInvoker>, IConsumer<IUserSession>,
		IConsumer<IPreferencesManager>,
		IMessageSourceForm, IHelpful
	{
		private const int DEFAULT_VISIBLE_MESSAGES_COUNT = 6;

		/// <summary>
		/// Stored in the configuration directory; getPreferences falls back to _oldPreferencesPath
		/// in the startup directory when this file is missing.
		/// </summary>
		private const string PREFERENCES_FILE_NAME = "preferences.xml";
		private static readonly Size DEFAULT_SIZE = new Size(640, 320);
		private static readonly string _oldPreferencesPath = Application.StartupPath + @"\preferences.xml";
		private static readonly Color BACK_COLOR = Color.FromArgb(0xc3, 0xc3, 0xc3);
		private static readonly Color MSGBODY_BACK_COLOR = Color.White;
		/// <summary>
		/// How long a single selected unread message must stay selected before it is marked read.
		/// </summary>
		private static readonly TimeSpan MARK_MESSAGE_READ_TIMEOUT = TimeSpan.FromSeconds(2.0);
		private static readonly Size LARGE_ICON_SIZE = new Size(32, 32);
		private Font _boldFont;
		/// <summary>
		/// True while a bulk mark-unread, delete or archive runs, so msgGrid_DataBindingComplete
		/// skips per-change restyling and statistics; the bulk method refreshes once at the end.
		/// </summary>
		private bool _groupOperation;


		private IMessageGridModel _model;
		private IPreferencesManager _preferencesManager;
		/// <summary>
		/// Set while msgGrid_Resize changes column widths, so msgGrid_ColumnWidthChanged does not
		/// react to those changes.
		/// </summary>
		private bool _resizingGrid;
		/// <summary>
		/// Tracks the direction last applied by msgGrid_ColumnHeaderMouseClick, because sorting is
		/// applied through the model rather than by the grid.
		/// </summary>
		private SortOrder _gridSortOrder;
		/// <summary>
		/// Bounds of the window in Normal state; they are only updated while the state is Normal,
		/// so saving while maximized or minimized still stores the restore bounds.
		/// </summary>
		private int _normalWidth;
		private int _normalHeight;
		private int _normalLeft;
		private int _normalTop;
		/// <summary>
		/// Last loaded or saved preferences; null until a preferences file has been read or
		/// SavePreferences has run.
		/// </summary>
		private UIPreferences _preferences;
		/// <summary>
		/// Row currently shown in the body pane; when the selection moves away by user action this
		/// row is marked read.
		/// </summary>
		private DataGridViewRow _selectedOne;
		/// <summary>
		/// True while the selection is changed by code rather than the user; it starts true and is
		/// cleared once the model is injected, and it stops the previous row from being marked
		/// read.
		/// </summary>
		private bool _systemSelection = true;
		private IICCommandInvoker _commandInvoker;
		private Font _usualFont;
		private TreeNode tnAll;
		private TreeNode tnArchived;
		private TreeNode tnUrgent;
		private IUserSession _userSession;
		private bool _isMessageCenterFocused;
		/// <summary>
		/// Shared by every deferred mark-read wait; setting it releases the pending waits with
		/// timedOut false, so they do nothing.
		/// </summary>
		private readonly ManualResetEvent _readMarkerWaitHandle = new ManualResetEvent(false);
		/// <summary>
		/// Holds the notification flag only while no preferences object exists; see
		/// ExternalVisualNotificationEnabled.
		/// </summary>
		private bool _externalVisualNotificationEnabled = true;

		public MessageCenterForm()
		{
			// Designer controls must exist before the button images, grid columns and caption
			// below are set up.
			InitializeComponent();

			initButtons();
			initMsgGrid();
			selectedNo();
			initCaption();

			_normalWidth = Width;
			_normalHeight = Height;
			_normalLeft = Left;
			_normalTop = Top;

			// Registers the form as a consumer of the four services, which are delivered through
			// the InjectComponent overloads.
			DependencyInjector.AddConsumer<IUserSession>(this);
			DependencyInjector.AddConsumer<IICCommandInvoker>(this);
			DependencyInjector.AddConsumer<IMessageGridModel>(this);
			DependencyInjector.AddConsumer<IPreferencesManager>(this);

			BackColor = BACK_COLOR;
			innerSplitContainer.Panel2.BackColor = tbBody.BackColor = MSGBODY_BACK_COLOR;
		}

		/// <summary>
		/// Reads and writes go to the preferences object once one exists, so the value is persisted
		/// by SavePreferences; before that the backing field holds it.
		/// </summary>
		public bool ExternalVisualNotificationEnabled
		{
			get
			{
				if (_preferences != null)
					return _preferences.ExternalVisualNotificationEnabled;

				return _externalVisualNotificationEnabled;
			}
			private set
			{
				if (_preferences != null)
					_preferences.ExternalVisualNotificationEnabled = value;
				else
					_externalVisualNotificationEnabled = value;
			}
		}

		/// <summary>
		/// Replaces the window caption with a BaseCaption whose buttons drive minimize, maximize
		/// toggle and close.
		/// </summary>
		private void initCaption()
		{
			BaseCaption c = new BaseCaption();
			c.ShowTitle = true;
			c.Control.ContextMenuStrip = new FrameCaptionContextMenu();
			Caption = c.Control;
			Caption.Frame = this;
			Caption.CloseButtonClick += caption_CloseButtonClick;
			Caption.MinButtonClick += caption_MinButtonClick;
			Caption.MaxButtonClick += caption_MaxButtonClick;
		}

		private void caption_MaxButtonClick(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Maximized)
				WindowState = FormWindowState.Normal;
			else
				WindowState = FormWindowState.Maximized;
		}

		private void caption_MinButtonClick(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Minimized;
		}

		private void caption_CloseButtonClick(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Double-clicking the caption toggles between maximized and normal, the same as the
		/// maximize button.
		/// </summary>
		protected override void OnCaptionDoubleClick(EventArgs e)
		{
			caption_MaxButtonClick(this, e);
			base.OnCaptionDoubleClick(e);
		}

		public void InjectComponent(IICCommandInvoker component)
		{
			_commandInvoker = component;
		}

		/// <summary>
		/// When the application gains focus the external notification is cleared and saved, the
		/// unread count is re-raised, and a single selected unread row starts its two-second
		/// mark-read wait, since selectedOne only starts that wait while focused.
		/// </summary>
		protected override void OnActivateApp()
		{
			base.OnActivateApp();
			_isMessageCenterFocused = true;
			ExternalVisualNotificationEnabled = false;
			SavePreferences();

			if (_model != null)
			{
				_model.RaiseUnreadMessagesCountChanged();

				if (msgGrid.SelectedRows.Count == 1)
				{
					DataGridViewRow row = msgGrid.SelectedRows[0];

					if (row != null && !extractMessageFromRow(row).IsRead)
						markReadDeferred(row);
				}
			}
		}

		protected override void OnDeactivateApp()
		{
			base.OnDeactivateApp();
			_isMessageCenterFocused = false;
		}

		/// <summary>
		/// Builds the category tree, binds the grid to the model's data source and loads
		/// preferences; the form is shown at once when the saved preferences say it was visible.
		/// </summary>
		public void InjectComponent(IMessageGridModel component)
		{
			_model = component;
			initLeftPaneTree(_model.Categories);
			_model.MessageArrived += modelMessageArrived;
			msgGrid.DataSource = _model.DataSource;

			_gridSortOrder = msgGrid.SortOrder;
			_preferences = getPreferences();

			// Update preferences file if ExternalVisualNotificationEnabled changed via Message Center Manager Preferences.
			if (_preferences != null && !_externalVisualNotificationEnabled)
				_preferences.ExternalVisualNotificationEnabled = false;

			if (_preferences != null && _preferences.Visible)
				Show();

			// From here on selection changes come from the user unless a method sets this flag
			// again.
			_systemSelection = false;
		}

		public void InjectComponent(IUserSession component)
		{
			if (component == null)
				throw new ArgumentNullException("component");

			_userSession = component;
			_userSession.ConnectionStatusChanged += session_ConnectionStatusChanged;
		}

		/// <summary>
		/// Seeds the Delete All Confirmation menu check from local preferences and keeps it in sync
		/// when they change elsewhere.
		/// </summary>
		void IConsumer<IPreferencesManager>.InjectComponent(IPreferencesManager component)
		{
			_preferencesManager = component;

			_preferencesManager.LocalPreferencesChanged += _preferencesManager_LocalPreferencesChanged;
			IMessageCenterLocalPreferences clp = _preferencesManager.GetLocalPreferences();

			deleteAllConfirmationToolStripMenuItem.Checked = clp.DeleteAllConfirmation;
		}

		#region HotKeys
		[DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);
		private const Int32 SW_SHOWNORMAL = 1;
		private const Int32 SW_RESTORE = 9;

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "IsIconic")]
		private static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
		private static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

		[DllImport("user32.dll", EntryPoint = "AttachThreadInput")]
		private static extern IntPtr AttachThreadInput(IntPtr idAttach, IntPtr idAttachTo, int fAttach);

		// Bring this form to foreground
		public void ActivateForm()
		{
			// Nothing to do when this form already is the foreground window.
			if (Handle == GetForegroundWindow()) return;

			// Either this app is already the foreground app, or one of it's windows is in the foreground
			IntPtr dwCurThreadID = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
			// When the foreground window belongs to another thread, that thread's input is
			// attached to ours for the duration of SetForegroundWindow, which lets Windows grant
			// this form the foreground; the input is detached straight after.
			IntPtr dwMyThreadID = GetWindowThreadProcessId(Handle, IntPtr.Zero);

			// Don't do anything if we're already the foreground application
			if (dwCurThreadID != dwMyThreadID)
			{
				// Attach our input stream to the foreground window
				AttachThreadInput(dwCurThreadID, dwMyThreadID, 1);

				// Make us the foreground window
				SetForegroundWindow(Handle);

				// Detach input stream
				AttachThreadInput(dwCurThreadID, dwMyThreadID, 0);
			}
			else
				SetForegroundWindow(Handle);

			// A minimized window is restored; otherwise it is shown in normal state.
			if (IsIconic(Handle))
				ShowWindowAsync(Handle, SW_RESTORE);	// Restore if minimized
			else
				ShowWindowAsync(Handle, SW_SHOWNORMAL);
		}
		#endregion

		public void RestoreWindow()
		{
			// Makes the form visible, activates it and re-fits the grid columns before giving the
			// grid focus.
			Visible = true;
			// activate this form and ensure proper layout (all controls are visible)
			ActivateForm();
			msgGrid_Resize(this, null);
			// focus on grid to ensure deletion from keyboard works
			ActiveControl = msgGrid;
		}

		/// <summary>
		/// Brings the window up with the given message selected: the previously shown message is
		/// marked read, the tree switches to Archived, Urgent or All to match the message, and its
		/// row is selected, falling back to the first row when it is not found.
		/// </summary>
		public void RestoreWindow(IMessageCenterMessage m)
		{
			if (_selectedOne != null && _selectedOne.DataBoundItem != null)
			{
				changeState(_selectedOne, true);
				_selectedOne = null;
			}

			// Keeps the tree and grid selection changes below from marking the previous row read;
			// cleared again at the end.
			_systemSelection = true;

			#region UI selection of the row in grid

			// switch messages tabPage
			if (ArchivedMessage.IsArchivedMessage(m))
				selectCategoryNode(tnArchived);
			else if (m.Priority == MessagePriority.Urgent)
				selectCategoryNode(tnUrgent);
			else
				selectCategoryNode(tnAll);

			// clear current selection
			msgGrid.ClearSelection();

			selectRowInGrid(findRow(m, msgGrid.Rows));

			#endregion

			RestoreWindow();
			_systemSelection = false;
		}

		private void selectCategoryNode(TreeNode categoryNode)
		{
			// Assigning SelectedNode raises AfterSelect, which reapplies the filter; skipping an
			// already selected node avoids that.
			if (!categoryNode.IsSelected)
				leftPaneTree.SelectedNode = categoryNode;
		}

		public void MarkMessageAsRead(IMessageCenterMessage m)
		{
			// Only changes the row state when the message is present in the current filter.
			DataGridViewRow row = findRow(m, msgGrid.Rows);

			if (row != null)
				changeState(row, true);
		}

		public void SetConnectionSettings(ConnectionSettings settings)
		{
			if (_userSession != null)
				_userSession.SetConnectionSettings(settings);
		}

		/// <summary>
		/// The Live Chat button and both separators around it are shown or hidden together;
		/// initButtons hides them until this is called.
		/// </summary>
		public void SetProperties(MessageCenterProperties properties)
		{
			leftIMSeparatorPanel.Visible = properties.IsLiveChatEnabled;
			btnLiveChat.Visible = properties.IsLiveChatEnabled;
			rightIMSeparatorPanel.Visible = properties.IsLiveChatEnabled;
		}

		private void initButtons()
		{
			// Black pixels in each button bitmap are made transparent before the image is
			// assigned.
			Bitmap image = Resources.btnDeleteAll;
			image.MakeTransparent(Color.Black);
			btnDeleteAll.Image = image;
			image = Resources.btnLiveChat;
			image.MakeTransparent(Color.Black);
			btnLiveChat.Image = image;
			image = Resources.btnDelete;
			image.MakeTransparent(Color.Black);
			btnDelete.Image = image;

			leftIMSeparatorPanel.Visible = false;
			btnLiveChat.Visible = false;
			rightIMSeparatorPanel.Visible = false;
			updateDeleteAllEnabledState();
		}

		/// <summary>
		/// Creates the three columns Type, Subject and Received; msgGrid_Resize,
		/// msgGrid_ColumnWidthChanged and SavePreferences refer to them by index and rely on there
		/// being exactly three.
		/// </summary>
		private void initMsgGrid()
		{
			msgGrid.Columns.Add(new DataGridViewImageColumn());
			msgGrid.Columns[0].Name = "Type";
			msgGrid.Columns[0].HeaderText = "Type";
			msgGrid.Columns[0].DataPropertyName = "TypeBitmap";
			msgGrid.Columns[0].Width = 50;
			msgGrid.Columns[0].Resizable = DataGridViewTriState.False;
			// Programmatic sort mode leaves sorting to msgGrid_ColumnHeaderMouseClick, which sorts
			// through the model.
			msgGrid.Columns[0].SortMode = DataGridViewColumnSortMode.Programmatic;
			msgGrid.Columns.Add("Subject", "Subject");
			msgGrid.Columns[1].DataPropertyName = "Subject";
			msgGrid.Columns[1].MinimumWidth = msgGrid.Columns[1].Width = 100;
			msgGrid.Columns[1].SortMode = DataGridViewColumnSortMode.Programmatic;
			msgGrid.Columns.Add("Received", "Received");
			msgGrid.Columns[2].DataPropertyName = "Received";
			msgGrid.Columns[2].MinimumWidth = msgGrid.Columns[2].Width = 125;
			msgGrid.Columns[2].SortMode = DataGridViewColumnSortMode.Programmatic;
			msgGrid_Resize(this, null);
			// Unread rows use the bold variant of the grid's default font and read rows the usual
			// one.
			_usualFont = msgGrid.DefaultCellStyle.Font;
			_boldFont = new Font(_usualFont, FontStyle.Bold);
		}

		/// <summary>
		/// Each tree node carries a NodeHandler in its Tag pairing a statistic function with a
		/// filter function; AfterSelect calls the filter and refreshMessageStatistics calls
		/// RefreshCount.
		/// </summary>
		private void initLeftPaneTree(IEnumerable<string> categories)
		{
			tnUrgent = new TreeNode("Urgent");
			tnUrgent.Tag = new NodeHandler
							(
								() => _model.CalcMessageStatistic
								(
									new MessageSearchParams(null, MessagePriority.Urgent, null, false)
								),
								() => _model.SetFilter(new MessageSearchParams(null, MessagePriority.Urgent, false))
							);
			leftPaneTree.Nodes.Add(tnUrgent);
			//
			tnAll = new TreeNode("All");
			tnAll.Tag = new NodeHandler
							(
								() => _model.CalcMessageStatistic
								(
									new MessageSearchParams(null, null, null, false)
								),
								() => _model.SetFilter(new MessageSearchParams(null, null, false))
							);
			leftPaneTree.Nodes.Add(tnAll);

			foreach (string category in categories)
			{
				// The text is indented for display while Name keeps the plain category used in the
				// filter and statistic queries.
				TreeNode tnChild = new TreeNode("    " + category);
				tnChild.Name = category;
				// tnChild is declared inside the loop, so each lambda captures its own node.
				tnChild.Tag = new NodeHandler
								(
									() => _model.CalcMessageStatistic
									(
										new MessageSearchParams(tnChild.Name, null, null, false)
									),
									() => _model.SetFilter(new MessageSearchParams(tnChild.Name, null, false))
								);
				tnAll.Nodes.Add(tnChild);
			}
			//			
			tnAll.Expand();
			//
			tnArchived = new TreeNode("Archived Messages");
			// The archived node always reports a zero statistic, and refreshMessageStatistics does
			// not refresh it.
			tnArchived.Tag = new NodeHandler
								(
									() => new MessageStatistic(0, 0, null),
									() => _model.SetFilter(new MessageSearchParams(null, null, true))
								);
			leftPaneTree.Nodes.Add(tnArchived);
		}

		private void MessageCenterForm_Shown(object sender, EventArgs e)
		{
			// Starts from the default size with a grid tall enough for seven rows plus the header;
			// for example, grid at Y 32 with 22-pixel rows gives a splitter distance of 32 + 1 +
			// 154 = 187.
			Size = DEFAULT_SIZE;
			// 1 for column header
			innerSplitContainer.SplitterDistance = msgGrid.Location.Y + 1 + msgGrid.RowTemplate.Height * 7;

			// Saved bounds, maximized state, splitter distances and the Subject width override the
			// defaults when preferences were loaded.
			if (_preferences != null)
			{
				Location = FormUtil.AdjustDialogScreenLocation(_preferences.FormPosition);
				Size = _preferences.FormSize;

				if (_preferences.State == FormWindowState.Maximized)
					WindowState = _preferences.State;

				bigSplitContainer.SplitterDistance = _preferences.BigSplitContainerDistance;
				innerSplitContainer.SplitterDistance = _preferences.InnerSplitContainerDistance;
				msgGrid.Columns[1].Width = _preferences.SubjectColumnWidth;
			}
		}

		/// <summary>
		/// Returns null when neither the configuration-directory file nor the startup-directory
		/// file exists, or when the file cannot be read or deserialized.
		/// </summary>
		private static UIPreferences getPreferences()
		{
			string path = MessageCenterWindowManager.GetPathInConfigDirectory(PREFERENCES_FILE_NAME);

			if (!File.Exists(path))
			{
				path = _oldPreferencesPath;
				if (!File.Exists(path))
				{
					Log.Info("Preferences file (\"{0}\") was not found.", MessageCenterWindowManager.GetPathInConfigDirectory(PREFERENCES_FILE_NAME));
					return null;
				}
			}

			UIPreferences result = null;
			try
			{
				using (FileStream fs = new FileStream(path, FileMode.Open))
				{
					XmlSerializer xs = new XmlSerializer(typeof(UIPreferences));
					result = (UIPreferences)xs.Deserialize(fs);
				}
			}
			catch (Exception e)
			{
				Log.Info("Exception when opening preferences file (\"{0}\"):\n{1}", path, e);
				return null;
			}
			return result;
		}

		private IMessageCenterMessage extractMessageFromRow(DataGridViewRow row)
		{
			return _model.ExtractMessageFromRow(row.DataBoundItem);
		}

		/// <summary>
		/// True marks the message read with the usual font; false marks it unread with the bold
		/// font.
		/// </summary>
		private void changeState(DataGridViewRow row, bool newValue)
		{
			row.DefaultCellStyle.Font = (newValue) ? _usualFont : _boldFont;
			extractMessageFromRow(row).IsRead = newValue;
		}

		private void updateDeleteAllEnabledState()
		{
			btnDeleteAll.Enabled = msgGrid.RowCount > 0;
		}

		/// <summary>
		/// Clears the body pane and disables every action that needs a selection.
		/// </summary>
		private void selectedNo()
		{
			btnUnread.Enabled = false;
			btnDelete.Enabled = false;
			btnLiveChat.Enabled = false;
			btnActions.Enabled = false;
			tbBody.Text = string.Empty;
			pbPriority.Image = null;
			_selectedOne = null;
		}

		private void selectedOne(bool categoryIsArchived)
		{
			// Before showing the new row, the previously shown one is marked read, unless the
			// selection came from code.
			if (_selectedOne != null && _selectedOne.DataBoundItem != null && !_systemSelection)
				changeState(_selectedOne, true);

			// Mark as Unread and Archive stay disabled while the Archived category is selected.
			btnUnread.Enabled = !categoryIsArchived;
			btnDelete.Enabled = true;
			btnLiveChat.Enabled = true;
			btnActions.Enabled = true;
			sendViaEmailToolStripMenuItem.Enabled = true;
			printToolStripMenuItem.Enabled = true;
			archiveToolStripMenuItem.Enabled = !categoryIsArchived;

			DataGridViewRow row = msgGrid.SelectedRows[0];
			IMessageCenterMessage m = extractMessageFromRow(row);
			tbBody.Text = m.Body;
			pbPriority.Image = MessageCenterWindowManager.Instance.GetPriorityBitmap32x32(m.Priority);
			_selectedOne = row;

			if (_isMessageCenterFocused && !m.IsRead)
				markReadDeferred(row);
		}

		/// <summary>
		/// Re-arms the shared handle and waits on the thread pool; the callback runs once, either
		/// after two seconds or as soon as msgGrid_SelectionChanged sets the handle.
		/// </summary>
		private void markReadDeferred(DataGridViewRow row)
		{
			_readMarkerWaitHandle.Reset();

			ThreadPool.RegisterWaitForSingleObject(_readMarkerWaitHandle, readMarkerCallBack, row, MARK_MESSAGE_READ_TIMEOUT, true);
		}

		/// <summary>
		/// Runs on a thread-pool thread first and re-invokes itself on the UI thread through
		/// SyncInvoke when needed; a false timedOut means the selection changed during the wait,
		/// and a null DataBoundItem means the row no longer holds a message, so nothing is marked.
		/// </summary>
		private void readMarkerCallBack(object state, bool timedOut)
		{
			try
			{
				if (MessageCenterWindowManager.SyncInvoke != null && MessageCenterWindowManager.SyncInvoke.InvokeRequired)
				{
					MessageCenterWindowManager.SyncInvoke.Invoke(new WaitOrTimerCallback(readMarkerCallBack), new object[] { state, timedOut });
					return;
				}

				if (!timedOut)
					return;

				DataGridViewRow row = state as DataGridViewRow;

				if (row == null || row.DataBoundItem == null)
					return;

				changeState(row, true);
			}
			catch (Exception ex)
			{
				Log.Error("Error marking message as read {0}", ex);
			}
		}

		/// <summary>
		/// With several rows selected the body pane is cleared and Live Chat is disabled, while
		/// bulk actions stay available.
		/// </summary>
		private void selectedMultiple(bool categoryIsArchived)
		{
			btnUnread.Enabled = !categoryIsArchived;
			btnDelete.Enabled = true;
			btnLiveChat.Enabled = false;
			btnActions.Enabled = true;
			sendViaEmailToolStripMenuItem.Enabled = true;
			printToolStripMenuItem.Enabled = true;
			archiveToolStripMenuItem.Enabled = !categoryIsArchived;

			tbBody.Text = string.Empty;
			pbPriority.Image = null;
			_selectedOne = null;
		}

		private void msgGrid_RowCountChanged(object sender, EventArgs e)
		{
			updateDeleteAllEnabledState();
		}

		private void msgGrid_SelectionChanged(object sender, EventArgs e)
		{
			// Signalling here cancels every pending mark-read wait before the new selection is
			// handled.
			_readMarkerWaitHandle.Set();	// abort waiting in pending thread if cell was deselected

			switch (msgGrid.SelectedRows.Count)
			{
				case 0:
					selectedNo();
					break;
				case 1:
					selectedOne(leftPaneTree.SelectedNode == tnArchived);
					break;
				default:
					selectedMultiple(leftPaneTree.SelectedNode == tnArchived);
					break;
			}
		}

		/// <summary>
		/// When the user changes category the row shown so far is marked read; then the filter is
		/// applied and the first row selected with _systemSelection forced true, so that selection
		/// does not mark rows, and the previous flag value is restored afterwards.
		/// </summary>
		private void leftPaneTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Action != TreeViewAction.Unknown && _selectedOne != null && _selectedOne.DataBoundItem != null && !_systemSelection)
			{
				changeState(_selectedOne, true);
				_selectedOne = null;
			}

			bool systemSelectionCache = _systemSelection;
			_systemSelection = true;
			((NodeHandler)e.Node.Tag).SelectDelegate();
			msgGrid.ClearSelection();

			// next row will be selected by DataSource itself
			if (msgGrid.Rows.Count != 0)
				msgGrid.Rows[0].Selected = true;

			_systemSelection = systemSelectionCache;
		}

		/// <summary>
		/// Sorts through the model while keeping the selection: the selected messages are captured
		/// first, since rows change order, then found again by Id, reselected, and the grid is
		/// scrolled to the topmost of them.
		/// </summary>
		private void msgGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			var selRows = msgGrid.SelectedRows;
			IMessageCenterMessage[] selMessages = new IMessageCenterMessage[selRows.Count];

			for (int i = 0; i < selMessages.Length; i++)
				selMessages[i] = extractMessageFromRow(selRows[i]);

			msgGrid.ClearSelection();

			// With no sorted column the Type column counts as the current one.
			int currentSorted = msgGrid.SortedColumn == null ? 0 : msgGrid.SortedColumn.Index;
			string sortParams = msgGrid.Columns[e.ColumnIndex].Name;

			// && binds tighter than ||, so this is descending when the same column was ascending,
			// or when a new column other than Subject is clicked; for example, clicking Received
			// after Subject gives "Received DESC", while clicking Subject after Received gives
			// ascending "Subject".
			if (e.ColumnIndex == currentSorted && _gridSortOrder == SortOrder.Ascending ||
					(e.ColumnIndex != currentSorted && e.ColumnIndex != 1))
			{
				sortParams += " DESC";
				_gridSortOrder = SortOrder.Descending;
			}
			else
			{
				_gridSortOrder = SortOrder.Ascending;
			}

			_model.SetSortOrder(sortParams);
			msgGrid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = _gridSortOrder;
			msgGrid.ClearSelection();
			if (selRows.Count != 0)
			{
				int minDisplayedIndex = Int32.MaxValue;

				for (int i = 0; i < selMessages.Length; i++)
				{
					DataGridViewRow row = findRow(selMessages[i], msgGrid.Rows);

					if (row != null)
					{
						row.Selected = true;

						if (row.Index < minDisplayedIndex)
							minDisplayedIndex = row.Index;
					}
				}

				if (minDisplayedIndex != Int32.MaxValue)
					msgGrid.FirstDisplayedScrollingRowIndex = minDisplayedIndex;
			}
		}

		/// <summary>
		/// Refreshes the All, Urgent and category counts, repaints the tree and writes the All
		/// node's unread count into the caption, such as "(3 unread)", or the plain caption when it
		/// is zero.
		/// </summary>
		private void refreshMessageStatistics()
		{
			if (leftPaneTree.Nodes.Count == 0)
				return;

			refreshNodeMessageCount(tnAll);
			refreshNodeMessageCount(tnUrgent);

			foreach (TreeNode node in tnAll.Nodes)
				refreshNodeMessageCount(node);

			leftPaneTree.Invalidate();

			if (((NodeHandler)tnAll.Tag).Statistic.UnreadCount != 0)
				Text = String.Format("{0} ({1} unread)", MessageCenterWindowManager.CENTER_FORM_CAPTION, ((NodeHandler)tnAll.Tag).Statistic.UnreadCount);
			else
				Text = MessageCenterWindowManager.CENTER_FORM_CAPTION;
		}

		private static void refreshNodeMessageCount(TreeNode node)
		{
			((NodeHandler)node.Tag).RefreshCount();
		}

		/// <summary>
		/// Restyles every row from its read flag after each binding change; statistics are skipped
		/// for added items because modelMessageArrived refreshes them itself.
		/// </summary>
		private void msgGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			if (_groupOperation)
				return;

			foreach (DataGridViewRow row in msgGrid.Rows)
				row.DefaultCellStyle.Font = extractMessageFromRow(row).IsRead ? _usualFont : _boldFont;

			if (e.ListChangedType != ListChangedType.ItemAdded)
				refreshMessageStatistics();

			msgGrid_Resize(sender, e);
		}

		/// <summary>
		/// Keeps the columns filling the grid width: spare width goes to Subject, and a shortfall
		/// is taken from Received down to its minimum and then from Subject; for example, a
		/// shortfall of 60 with Received at 175 (minimum 125) leaves Received at 125 and takes the
		/// other 10 from Subject.
		/// </summary>
		private void msgGrid_Resize(object sender, EventArgs e)
		{
			if (msgGrid.Columns.Count != 3)
				return;

			int freeWidth = msgGrid.Width - msgGrid.UsedWidth;

			if (freeWidth == 0)
				return;

			_resizingGrid = true;

			if (freeWidth > 0)
			{
				msgGrid.Columns[1].Width += freeWidth;
			}
			else
			{
				int receivedWidthDelta = msgGrid.Columns[2].Width;
				msgGrid.Columns[2].Width = Math.Max(msgGrid.Columns[2].MinimumWidth, msgGrid.Columns[2].Width + freeWidth);
				freeWidth += receivedWidthDelta - msgGrid.Columns[2].Width;

				if (freeWidth < 0)
					msgGrid.Columns[1].Width = Math.Max(msgGrid.Columns[1].MinimumWidth, msgGrid.Columns[1].Width + freeWidth);
			}

			_resizingGrid = false;
		}

		/// <summary>
		/// When the user resizes Subject, Received absorbs the difference and msgGrid_Resize then
		/// settles any remaining gap within the minimum widths.
		/// </summary>
		private void msgGrid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			if (msgGrid.Columns.Count != 3 || e.Column.Index != 1 || _resizingGrid)
				return;

			msgGrid.Columns[e.Column.Index + 1].Width += msgGrid.Width - msgGrid.UsedWidth;
			msgGrid_Resize(sender, e);
		}

		/// <summary>
		/// _groupOperation suppresses restyling during the loop; statistics are refreshed once
		/// afterwards.
		/// </summary>
		private void btnUnread_Click(object sender, EventArgs e)
		{
			_selectedOne = null; // not to switch state to read in tree_AfterSelect
			_groupOperation = true;
			foreach (DataGridViewRow row in msgGrid.SelectedRows)
				changeState(row, false);
			_groupOperation = false;

			refreshMessageStatistics();
			ActiveControl = msgGrid;
		}

		private void MessageCenterForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Any close other than an application exit or a system shutdown only hides the form,
			// so its state and subscriptions remain alive.
			if (e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.WindowsShutDown)
			{
				e.Cancel = true;
				Visible = false;
				SavePreferences();

				// Archive messages on Exit
				if (_preferencesManager.GetLocalPreferences().ArchiveMessagesOnExit && msgGrid.Rows.Count != 0)
				{
					// Every row in the current filter is copied before archiving.
					DataGridViewRow[] rows = new DataGridViewRow[msgGrid.Rows.Count];
					msgGrid.Rows.CopyTo(rows, 0);
					archiveMessages(rows);
				}
			}
		}

		private void MessageCenterForm_Resize(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Normal)
			{
				_normalWidth = Width;
				_normalHeight = Height;
			}
		}

		private void MessageCenterForm_Move(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Normal)
			{
				_normalLeft = Left;
				_normalTop = Top;
			}
		}

		/// <summary>
		/// When the right pane has shrunk to its minimum while the left one is wider than its own
		/// minimum, the splitter snaps back to the left minimum; otherwise only the splitter area
		/// is repainted.
		/// </summary>
		private void bigSplitContainer1_SizeChanged(object sender, EventArgs e)
		{
			if ((bigSplitContainer.Panel2.Width == bigSplitContainer.Panel2MinSize) &&
				(bigSplitContainer.Panel1.Width > bigSplitContainer.Panel1MinSize))
				bigSplitContainer.SplitterDistance = bigSplitContainer.Panel1MinSize;
			else
				bigSplitContainer.Invalidate(bigSplitContainer.SplitterRectangle);
		}

		/// <summary>
		/// Copies the rows into a list ordered by grid index, so actions run top to bottom
		/// regardless of selection order and the loop does not walk the grid's own collection while
		/// it changes.
		/// </summary>
		private static List<DataGridViewRow> sortRows(ICollection coll)
		{
			List<DataGridViewRow> result = new List<DataGridViewRow>(coll.Count);

			foreach (DataGridViewRow row in coll)
				result.Add(row);

			result.Sort
			(
				delegate(DataGridViewRow rx, DataGridViewRow ry)
				{
					return rx.Index.CompareTo(ry.Index);
				}
			);

			return result;
		}

		private List<IMessageCenterMessage> sortedSelectedMessages(DataGridViewSelectedRowCollection coll)
		{
			List<IMessageCenterMessage> result = new List<IMessageCenterMessage>(coll.Count);

			foreach (DataGridViewRow row in sortRows(coll))
				result.Add(extractMessageFromRow(row));

			return result;
		}

		private void btnDeleteAll_Click(object sender, EventArgs e)
		{
			DataGridViewRowCollection rows = msgGrid.Rows;
			deleteMessageRows(rows);
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection rows = msgGrid.SelectedRows;
			deleteMessageRows(rows);
		}

		/// <summary>
		/// An empty collection only returns focus to the grid. Otherwise, with confirmation
		/// enabled, each row is confirmed in turn; choosing apply-to-all stops further prompts and
		/// the last answer applies to the remaining rows, so OK with apply-to-all on the first of
		/// three rows deletes all three.
		/// </summary>
		private void deleteMessageRows(ICollection dataRowViewCollection)
		{
			if (dataRowViewCollection.Count == 0)
			{
				ActiveControl = msgGrid;
				return;
			}

			_groupOperation = true;
			msgGrid.SuspendLayout();
			List<DataGridViewRow> rows = sortRows(dataRowViewCollection);
			ConfirmationForm form = new ConfirmationForm();
			bool severalSelected = dataRowViewCollection.Count > 1;
			bool deleteAllConfirmation = deleteAllConfirmationToolStripMenuItem.Checked;
			bool delete = true;

			foreach (DataGridViewRow dr in rows)
			{
				if (deleteAllConfirmation)
				{
					string query = String.Format("Are you sure you want to delete \"{0}\"?", extractMessageFromRow(dr).Subject);
					delete = DialogResult.OK == form.ShowQuery(query, severalSelected);
					deleteAllConfirmation = !form.IsToApplyToAll;
				}

				if (delete)
				{
					if (dr == _selectedOne)
						_selectedOne = null; // to avoid state change to "read" from tree_AfterSelect, as row will be removed

					_model.DeleteMessage(dr.DataBoundItem);
				}
			}
			msgGrid.ResumeLayout();
			msgGrid_Resize(null, EventArgs.Empty);
			_groupOperation = false;
			refreshMessageStatistics();
			ActiveControl = msgGrid;
		}

		private void btnActions_Click(object sender, EventArgs e)
		{
			contextMenu.Show(btnActions, 0, btnActions.Height);
			ActiveControl = msgGrid;
		}

		/// <summary>
		/// Returns null unless exactly one row is selected.
		/// </summary>
		private IMessageCenterMessage getSelectedMessage()
		{
			DataGridViewSelectedRowCollection res = msgGrid.SelectedRows;

			if (res.Count == 0 || res.Count > 1)
				return null;

			return extractMessageFromRow(res[0]);
		}

		private void btnLiveChat_Click(object sender, EventArgs e)
		{
			try
			{
				// Sends a message with a zero parameter and an empty payload; a failure is logged
				// and the button simply returns focus to the grid.
				ZallabexInterTaskMessenger.Send
				(
					"cqgsp",
					ZallabexInterTaskMessage.CQGPC_IT_IM_LIVE_CHAT,
					0,  // wParam
					new byte[0] // lParam
				);
			}
			catch (Exception ee)
			{
				Log.Error(ee, "Failed to initiate Live Chat request.");
			}
			ActiveControl = msgGrid;
		}

		private void sendViaEmailToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection rows = msgGrid.SelectedRows;

			if (rows.Count == 0)
			{
				ActiveControl = msgGrid;
				return;
			}

			// Messages are passed in grid order from top to bottom.
			MessageActions.Email("email", sortedSelectedMessages(rows));
		}

		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection rows = msgGrid.SelectedRows;

			if (rows.Count == 0)
			{
				ActiveControl = msgGrid;
				return;
			}

			// Nothing prints when the dialog is cancelled; otherwise each selected message is
			// printed in grid order with the chosen printer settings.
			PrintDialog dlg = new PrintDialog();

			if (dlg.ShowDialog() != DialogResult.OK)
			{
				ActiveControl = msgGrid;
				return;
			}

			foreach (IMessageCenterMessage tm in sortedSelectedMessages(rows))
				MessageActions.Print(tm, dlg.PrinterSettings);

			ActiveControl = msgGrid;
		}

		private void archiveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection rows = msgGrid.SelectedRows;

			if (rows.Count == 0)
			{
				ActiveControl = msgGrid;
				return;
			}

			DataGridViewRow[] message_rows = new DataGridViewRow[rows.Count];
			rows.CopyTo(message_rows, 0);
			archiveMessages(message_rows);
		}

		/// <summary>
		/// The menu item uses CheckOnClick, so this writes the new checked state to local
		/// preferences.
		/// </summary>
		private void deleteAllConfirmationToolStripMenuItem_CheckedChanged(object sender, EventArgs args)
		{
			IMessageCenterLocalPreferences pref = _preferencesManager.GetLocalPreferences();

			pref.DeleteAllConfirmation = deleteAllConfirmationToolStripMenuItem.Checked;

			_preferencesManager.SetLocalPreferences(pref);
		}

		/// <summary>
		/// Marks every given row archived through the model, saves the archive once after the loop
		/// and then refreshes layout and statistics once.
		/// </summary>
		private void archiveMessages(DataGridViewRow[] rows)
		{
			_groupOperation = true;
			msgGrid.SuspendLayout();
			foreach (DataGridViewRow dr in rows)
			{
				if (dr == _selectedOne)
					_selectedOne = null; // to avoid state change to "read" from tree_AfterSelect, as row will be removed

				_model.MakeMessageArchived(dr.DataBoundItem);
			}
			_model.SaveArchivedMessages();
			msgGrid.ResumeLayout();
			msgGrid_Resize(this, null);
			_groupOperation = false;
			refreshMessageStatistics();
			ActiveControl = msgGrid;
		}

		private void msgGrid_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				btnDelete_Click(sender, e);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Linear search by message Id; returns null when no row in the collection matches.
		/// </summary>
		private DataGridViewRow findRow(IMessageCenterMessage message, DataGridViewRowCollection rows)
		{
			DataGridViewRow res = null;

			foreach (DataGridViewRow row in rows)
				if (extractMessageFromRow(row).Id == message.Id)
				{
					res = row;
					break;
				}

			return res;
		}

		/// <summary>
		/// Shows a toast for system log or broadcast messages when local preferences allow that
		/// kind, and turns on the external notification when an urgent message arrives while the
		/// application is not focused.
		/// </summary>
		private void modelMessageArrived(object sender, MessageEventArgs e)
		{
			IMessageCenterMessage msg = e.Message;
			IMessageCenterLocalPreferences clp = _preferencesManager.GetLocalPreferences();

			if ((SystemLogMessageProvider.IsSystemLogMessage(msg) && clp.ShowQUAREVIALogs) ||
					(BroadcastMessageProvider.IsQUAREVIAMessage(msg) && clp.ShowQUAREVIAMessages))
				MCToastParameters.ShowToast(msg, Caption.Icon, this);

			if (!_isMessageCenterFocused && msg.Priority == MessagePriority.Urgent)
			{
				ExternalVisualNotificationEnabled = true;
				SavePreferences();
			}

			refreshMessageStatistics();
		}

		/// <summary>
		/// Falls back to the first row when the row is null; setting CurrentCell also moves the
		/// grid's current row there.
		/// </summary>
		private void selectRowInGrid(DataGridViewRow row)
		{
			if (row == null && msgGrid.Rows.Count > 0)
				row = msgGrid.Rows[0];

			if (row != null)
			{
				row.Selected = true;
				msgGrid.CurrentCell = row.Cells[0];
			}
		}

		/// <summary>
		/// Builds new preferences from the saved Normal-state bounds and the current layout, keeps
		/// them as _preferences and overwrites the file; a write failure is only logged.
		/// </summary>
		private void SavePreferences()
		{
			UIPreferences preferences = new UIPreferences();
			preferences.FormPosition = new Point(_normalLeft, _normalTop);
			preferences.FormSize = new Size(_normalWidth, _normalHeight);
			preferences.BigSplitContainerDistance = bigSplitContainer.SplitterDistance;
			preferences.InnerSplitContainerDistance = innerSplitContainer.SplitterDistance;
			preferences.SubjectColumnWidth = msgGrid.Columns[1].Width;
			preferences.Visible = Visible;
			preferences.State = WindowState;
			preferences.ExternalVisualNotificationEnabled = ExternalVisualNotificationEnabled;
			_preferences = preferences;

			string path = MessageCenterWindowManager.GetPathInConfigDirectory(PREFERENCES_FILE_NAME);
			try
			{
				using (FileStream fs = new FileStream(path, FileMode.Create))
				{
					XmlSerializer xs = new XmlSerializer(typeof(UIPreferences));
					xs.Serialize(fs, preferences);
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Error saving UI preferences to '{0}'.", path );
			}
		}

		private void session_ConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
		{
			// Save prefs as soon as the app thinks we're disconnected
			if (!e.IsConnected)
				SavePreferences();
		}

		/// <summary>
		/// The window cannot be made smaller than this.
		/// </summary>
		protected override Size CalculateFrameMinimumSize()
		{
			return new Size(582, 244);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The branding icon is used at the 32 by 32 size when one is provided.
			if (BrandingHelper.Instance.Icon != null)
				Icon = new Icon(BrandingHelper.Instance.Icon, LARGE_ICON_SIZE);
			btnLiveChat.Text = BrandingHelper.Instance.LiveChatText;
		}

		#region IHelpful Members
		public HelpId HelpId
		{
			get { return HelpId.MessageCenter; }
		}
		#endregion

		void _preferencesManager_LocalPreferencesChanged(object sender, LocalPreferencesChangedEventArgs e)
		{
			deleteAllConfirmationToolStripMenuItem.Checked = e.LocalPreferences.DeleteAllConfirmation;
		}

		private void tbBody_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			openWebLink(e.LinkText);
		}

		private static void openWebLink(string url)
		{
			try
			{
				Uri uri;

				if (!Uri.TryCreate(url, UriKind.Absolute, out uri) &&
						!Uri.TryCreate("http://" + url, UriKind.Absolute, out uri))
				{
					Log.Info("Link '{0}' is not a valid web address.", url);
					return;
				}

				if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeMailto)
				{
					Log.Info("Link '{0}' is not a web address and was not opened.", url);
					return;
				}

				System.Diagnostics.Process.Start(uri.AbsoluteUri);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Error opening link '" + url + "'");
			}
		}

		/// <summary>
		/// Besides the designer components, the form stops receiving the model and preferences
		/// services and unsubscribes from their events.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();

				if (_model != null)
				{
					DependencyInjector.RemoveConsumer<IMessageGridModel>(this);
					_model.MessageArrived -= modelMessageArrived;
				}

				if (_preferencesManager != null)
				{
					DependencyInjector.RemoveConsumer<IPreferencesManager>(this);
					_preferencesManager.LocalPreferencesChanged -= _preferencesManager_LocalPreferencesChanged;
				}
			}
			base.Dispose(disposing);
		}
	}
}
