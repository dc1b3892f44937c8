using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.Resources;
using MessageBox = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox;
using MessageBoxButtons = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxButtons;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;

namespace QUAREVIA.Monitor.UI.Domain {
	/// <summary>
	/// This class implements share code and functionality among the different monitor controls
	/// </summary>
	public abstract class MonitorControlBase : UserControl, IMonitorControl {
		/// <summary>
		/// Built once per control from the fixed table in createShortcutKeysCache; derived classes
		/// reach it through ShortcutKeysCache.
		/// </summary>
		private readonly ShortcutKeysCache<MonitorCommand> _shortcutKeysCache = createShortcutKeysCache();

		private MonitorControlStyle _controlStyle;
		private readonly ColorPicker _colorPicker = new ColorPicker();
		private Action<Color> _colorSelectedDelegate;
		private AppearanceStyle _buttonStyle;

		//======================================================================================
		//
		//	constructors
		//
		//======================================================================================

		protected MonitorControlBase() {
			// Subscribed for the control's lifetime and unsubscribed in Dispose, so one picker
			// instance serves every ShowColorPicker call.
			_colorPicker.Closed += onColorPickerClosed;
			// The style must exist before any derived constructor runs, because Style,
			// ShowColorPicker and OnControlStyleChanged all read _controlStyle without a null
			// check.
			initializeControlStyle();
		}

		//======================================================================================
		//
		//	properties implementation of IMonitorControl interface
		//
		//======================================================================================

		/// <summary>
		/// Gets the Monitor controls's style that controls the appearance of the data grids
		/// </summary>
		public MonitorControlStyle Style {
			[DebuggerStepThrough]
			get { return _controlStyle; }
		}

		/// <summary>
		///	Gets the minimum size that is required in order to fit the information.
		/// </summary>
		public abstract Size FitSize { get; }

		protected ShortcutKeysCache<MonitorCommand> ShortcutKeysCache {
			[DebuggerStepThrough]
			get { return _shortcutKeysCache; }
		}

		//======================================================================================
		//
		//	events
		//
		//======================================================================================

		/// <summary>
		/// Occurs when the content of a monitor control has been modified. This event is used by the
		/// monitor workspace control to detect when the save layout is enabled.
		/// </summary>
		public event EventHandler<EventArgs> LayoutModified;

		/// <summary>
		/// Occurs when a user is interacting with a monitor control. This event is used by the
		/// monitor workspace control to react on the user actions.
		/// </summary>
		/// <remarks>
		/// Monitor control raises this event when a user performs certain action.
		/// The monitor workspace subscribes to this event in order to respond properly
		/// to a user's action.
		/// </remarks>
		public event EventHandler<MonitorCommandEventArgs> CommandExecutionRequested;

		/// <summary>
		/// Occurs when the fit size of the monitor control has been changed. This event is used by the
		/// monitor workspace control to update the monitor controls minimum and maximum size.
		/// </summary>
		public event EventHandler<EventArgs> MinMaxSizeChanged;

		/// <summary>
		/// Occurs when a location of a cell in a monitor control changes. This event is used by the
		/// monitor workspace control to keep the monitor controls' visibility rectangles up to date.
		/// </summary>
		public event EventHandler<EventArgs> CellsVisibilityChanged;

		/// <summary>
		/// Occurs when the current selection of a monitor control (if monitor control supports it)
		/// has changed. This event is used by the problem viewer to update context menu and menu.
		/// </summary>
		public event EventHandler<EventArgs> SelectedContextChanged;

		//======================================================================================
		//
		//	public methods
		//
		//======================================================================================

		/// <summary>
		///	<see cref="MonitorControlBase"/> – default implementation does nothing.
		/// </summary>
		public virtual void RefreshAppearance() { }

		/// <summary>
		///	<para>
		///	Sizes all columns to fit and asks the monitor control for the <see cref="FitSize"/> property
		/// to determine its minimum size.
		///	</para>
		///	</summary>
		/// <param name="maxSize">
		/// Absolute maximum size, to which the monitor control should not exceed.
		/// </param>
		public void ApplyNewFitSize(Size maxSize) {
			// Columns are sized first so that FitSize, read next, reflects the fitted column
			// widths rather than the previous ones.
			SizeAllColumnsToFit();
			Size minSize = FitSize;
			// Each dimension takes the larger of the fit size and maxSize: a fit of 300x120 with
			// maxSize 400x100 gives 400x120.
			int newHeight = Math.Max(minSize.Height, maxSize.Height);
			int newWidth = Math.Max(minSize.Width, maxSize.Width);
			Size = new Size(newWidth, newHeight);
		}

		/// <summary>
		///	<see cref="MonitorControlBase"/> – default implementation returns false.
		/// </summary>
		public virtual bool SelectContexts(IEnumerable<IVisualParametersContextProvider> contexts) {
			return false;
		}

		/// <summary>
		///	<para>
		///	Default implementation does nothing; derived classes apply the formatting.
		///	</para>
		/// </summary>
		/// <param name="column">
		/// Service-defined structure that provides access to context (column/watch list item
		/// or monitor column manager column) and get/set access to VisualParameters used in that
		/// context.
		/// </param>
		public virtual void ApplyBasicFormattingToColumn(IVisualParametersContextProvider column) {}

		/// <summary>
		/// <para>
		/// Informs a monitor control to apply updates (store facade info etc). If change
		/// cannot be done immediately, it should be postponed until <see
		/// cref="Form.Activated"/> event.
		/// </para>
		/// </summary>
		public virtual void UpdateData() {
		}
		
		/// <summary>
		/// Prompts the user for a Yes\No confirmation with the specified message and caption.
		/// </summary>
		/// <param name="message"> The message.</param>
		/// <param name="caption">The caption.</param>
		/// <returns>True if user select Yes.</returns>
		public bool Confirm(string message, string caption) {
			// No is passed as the default button, so pressing Enter without choosing answers No
			// and the method returns false.
			return MessageBox.Show(this, message, caption,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.Yes;
		}

		/// <summary>
		/// Shows a message box.
		/// </summary>
		/// <param name="message">The message to display.</param>
		/// <param name="caption">The caption.</param>
		public void ShowMessage(string message, string caption) {
			MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Question, DialogResult.OK);
		}

		/// <summary>
		///	<see cref="ColorPicker.Show(IWin32Window,Rectangle)"/>
		/// </summary>
		public void ShowColorPicker(Color currentColor, Action<Color> colorSelectedDelegate) {
			// Only one picker is shown at a time; closing it first raises Closed, so a pending
			// selection is delivered to the previous delegate before it is replaced.
			if (_colorPicker.IsShown) {
				_colorPicker.Close();
			}
			// Palettes are reloaded from the shared style on every show, so custom colours saved
			// by an earlier close appear in the next session.
			ColorPickerStyle colorPickerStyle = _controlStyle.ColorPickerStyle;
			_colorPicker.CustomColors = colorPickerStyle.CustomColors;
			_colorPicker.DefaultColors = colorPickerStyle.PredefinedColors;
			_colorPicker.SelectedColor = currentColor;
			// Stored only until the picker closes with a modified colour; a close without a change
			// leaves it set until the next call replaces it.
			_colorSelectedDelegate = colorSelectedDelegate;
			// A 1x1 rectangle at the mouse position anchors the popup where the user clicked
			// rather than at the control's bounds.
			Rectangle showFrom = new Rectangle(Cursor.Position, new Size(1, 1));
			_colorPicker.Show(this, showFrom);
		}

		//======================================================================================
		//
		//	methods to raise events
		//
		//======================================================================================

		/// <summary>
		/// Requests a monitor's command execution
		/// </summary>
		/// <remarks>
		/// Monitor control raises this event when a user performs certain action.
		/// The monitor workspace subscribes to this event in order to respond properly
		/// to a user's action.
		/// </remarks>
		/// <param name="e">The EventArgs that specify a command and a context</param>
		protected void OnCommandExecutionRequested(MonitorCommandEventArgs e) {
			EventsHelper.InvokeEventHandler(CommandExecutionRequested, this, e);
		}

		/// <summary>
		/// Notifies that the suggested minimum and maximum size of the monitor control
		/// has been changed
		/// </summary>
		protected void OnMinMaxSizeChanged() {
			EventsHelper.InvokeEventHandler(MinMaxSizeChanged, this, EventArgs.Empty);
		}

		//======================================================================================
		//
		//	Overridden system methods and related methods
		//
		//======================================================================================

		protected override bool ProcessDialogKey(Keys keyData) {
			// Standard dialog keys get first chance; the shortcut cache is consulted only when the
			// base class leaves the key unhandled.
			var result = base.ProcessDialogKey(keyData);
			if (!result && ShortcutKeysCache.AreAssigned(keyData)) {
				result = HandleShortcutKeys(keyData);
			}
			return result;
		}

		/// <summary>
		/// Derived classes override this to handle their own commands and can fall back to this
		/// base set through TryProcessCommandsCalledByShortcutKeys.
		/// </summary>
		protected virtual bool HandleShortcutKeys(Keys shortcutKeys) {
			return TryProcessCommandsCalledByShortcutKeys(shortcutKeys, tryProcessCommandCalledByShortcutKeys);
		}

		/// <summary>
		/// One key combination can map to several commands; they are tried in cache order and the
		/// first one the predicate accepts wins.
		/// </summary>
		protected bool TryProcessCommandsCalledByShortcutKeys(Keys shortcutKeys, Predicate<MonitorCommand> tryProcessCommandMethod) {
			// The delegate is checked before the loop so a null fails immediately even when the
			// key has no commands.
			QUAREVIAUtils.VerifyArgumentNotNull(tryProcessCommandMethod, "tryProcessCommandDelegate");
			foreach (var command in ShortcutKeysCache.GetCommandList(shortcutKeys)) {
				if (tryProcessCommandMethod(command)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Raises LayoutModified event and CellsVisibilityChanged event.
		/// </summary>
		protected void OnLayoutModified() {
			// A layout change can move cells, so visibility listeners are notified after layout
			// listeners.
			EventsHelper.InvokeEventHandler(LayoutModified, this, EventArgs.Empty);
			OnCellsVisibilityChanged();
		}

		protected void OnCellsVisibilityChanged() {
			EventsHelper.InvokeEventHandler(CellsVisibilityChanged, this, EventArgs.Empty);
		}

		protected void OnSelectedContextChanged() {
			EventsHelper.InvokeEventHandler(SelectedContextChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs for every Changed notification of the style; derived overrides should call the base
		/// so button styling and visibility stay current.
		/// </summary>
		protected virtual void OnControlStyleChanged() {
			updateButtonStyle();
			// may have changed an appearance which may cause a change in CellsVisibility
			OnCellsVisibilityChanged();
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			// Resizing changes which cells are visible, so the workspace is told after the base
			// resize handling completes.
			OnCellsVisibilityChanged();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				// The style is released before the picker so that no late style change reaches a
				// control whose picker is already disposed.
				releaseControlStyle();
				// Unhooked before Dispose so a Closed raised during disposal does not call back
				// into this control.
				_colorPicker.Closed -= onColorPickerClosed;
				_colorPicker.Dispose();
			}
			base.Dispose(disposing);
		}

		//======================================================================================
		//
		//	private methods
		//
		//======================================================================================

		private void initializeControlStyle() {
			_controlStyle = new MonitorControlStyle();
			// Applied before Changed is hooked, so the initial style is set without raising
			// OnControlStyleChanged during construction.
			applyButtonStyle();
			_controlStyle.Changed += onControlStyleChanged;
		}

		private void releaseControlStyle() {
			// Guards against a second Dispose, since DisposeIfNotNull clears the field.
			if (_controlStyle == null) {
				return;
			}
			// Unhooked first so disposing the style cannot call back into this control.
			_controlStyle.Changed -= onControlStyleChanged;
			_controlStyle.DisposeIfNotNull(ref _controlStyle);
		}

		private void onControlStyleChanged(object sender, EventArgs e) {
			OnControlStyleChanged();
		}

		private void updateButtonStyle() {
			// Reapplying to every child is skipped when the button style is unchanged, as most
			// style changes touch only colours or fonts.
			if (_buttonStyle == _controlStyle.ButtonStyle) {
				return;
			}
			applyButtonStyle();
		}

		private void applyButtonStyle() {
			_buttonStyle = _controlStyle.ButtonStyle;
			ButtonStyleUtils.ApplyButtonStyle(this, _buttonStyle);
		}

		private void onColorPickerClosed(object sender, EventArgs e) {
			// The delegate is cleared after use so one selection is delivered at most once.
			if (_colorPicker.WasSelectedColorModified && _colorSelectedDelegate != null) {
				_colorSelectedDelegate(_colorPicker.SelectedColor);
				_colorSelectedDelegate = null;
			}
			// Custom colours are written back to the shared style even when no colour was chosen,
			// so edits to the palette survive a cancel.
			if (_colorPicker.WereCustomColorsModified) {
				_controlStyle.ColorPickerStyle.CustomColors = _colorPicker.CustomColors;
			}
		}

		/// <summary>
		/// Only the commands listed here are handled by the base control; any other command,
		/// including ones bound in the cache, returns false so the next command for the key is
		/// tried.
		/// </summary>
		private bool tryProcessCommandCalledByShortcutKeys(MonitorCommand command) {
			switch (command) {
				case MonitorCommand.ClearAllColumns:
				case MonitorCommand.SizeToFit:
				case MonitorCommand.SizeColumnsToFit:
					// These act on the whole control, so the request carries the MonitorControl
					// context rather than a cell or header.
					requestCommandExecution(command, MonitorContext.Table);
					return true;
				case MonitorCommand.ColumnGroupButton:
					requestCommandExecution(command, MonitorContext.ColumnHeader);
					return true;
				case MonitorCommand.AddCell:
					requestCommandExecution(command, MonitorContext.Cell);
					return true;
				case MonitorCommand.MonitorCellProperties:
					requestCommandExecution(command, MonitorContext.Cell);
					return true;
				case MonitorCommand.SwitchInstrument:
					requestCommandExecution(command, MonitorContext.None);
					return true;
				default:
					return false;
			}
		}


		/// <summary>
		/// The workspace performs the command; the control only raises CommandExecutionRequested
		/// with the command and context.
		/// </summary>
		private void requestCommandExecution(MonitorCommand command, MonitorContext context) {
			var contextInfo = new MonitorContextInfo { Context = context };
			var monitorCommandEventArgs = new MonitorCommandEventArgs(command, contextInfo);
			OnCommandExecutionRequested(monitorCommandEventArgs);
		}

		/// <summary>
		/// Static so that every control instance starts from the same bindings; Delete is bound to
		/// two commands, both tried in order by TryProcessCommandsCalledByShortcutKeys.
		/// </summary>
		private static ShortcutKeysCache<MonitorCommand> createShortcutKeysCache() {
			var shortcutKeysCache = new ShortcutKeysCache<MonitorCommand>();
			shortcutKeysCache.AssignShortcutKeys(MonitorCommand.DefaultColumnGroup, Keys.Delete);
			shortcutKeysCache.AssignShortcutKeys(MonitorCommand.DeleteColumnGroup, Keys.Delete);
			shortcutKeysCache.AssignShortcutKeys(MonitorCommand.ClearAllColumns, Keys.D | Keys.Control | Keys.Alt);
			shortcutKeysCache.AssignShortcutKeys(MonitorCommand.ColumnGroupButton, Keys.G | Keys.Control | Keys.Alt);
			shortcutKeysCache.AssignShortcutKeys(MonitorCommand.SizeColumnsToFit, Keys.D | Keys.Shift | Keys.Control | Keys.Alt);
			shortcutKeysCache.AssignShortcutKeys(MonitorCommand.SizeToFit, Keys.M | Keys.Control | Keys.Alt);
			return shortcutKeysCache;
		}

		public abstract IEnumerable<IVisualParametersContext> GetSelectedContexts();
		public abstract void SizeAllColumnsToFit();
	}
}
