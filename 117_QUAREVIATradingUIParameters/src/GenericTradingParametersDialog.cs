/*
 * Hosts a symbol-specific parameters view, supplied by an ISymbolModelPresenter, inside a wrapper
 * panel, and surrounds it with a symbol caption, action buttons and a font-size context menu.
 * Assigning SymbolModelPresenter unhooks the old presenter and model, swaps the hosted view,
 * enables or disables controls depending on whether a model exists, and fits the form width to the
 * view's preferred width. OK and Apply raise ModelCommitRequested so listeners can store the
 * edits, and the presenter's ChangesAvailable event turns Apply back on. WndProc blocks horizontal
 * resizing using the width captured in SetBoundsCore. A font-size change goes through the
 * GlobalFontSize setter, which raises an event, reapplies fonts, refits the width, updates the
 * menu checks and rebuilds the tooltips.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Trading.Presentation.ParametersContract;
using QUAREVIA.Trading.UI.ParametersContract;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Trading.UI.Parameters
{
	/// <summary>
	/// The shared implementation of trading parameters dialog
	/// </summary>
	/// <remarks>
	/// This control provides layout, baseline behavior and appearance
	/// such as title, action buttons etc. The actual parameters-editing
	/// part for a given symbol is supplied by an <c>ISymbolModelPresenter</c>
	/// implementer. The dialog cannot be resized horizontally.
	/// </remarks>
	public partial class GenericTradingParametersDialog : Form,
													ITradingParametersDialog,
													ITradingParametersPresenter
	{
		private const string QFORMULA_TOOLTIP = "Clicking this button will open up the QFormula dialog";
		private const string APPLY_ALL_TOOLTIP = "Selecting this check box applies these settings to all open trading interfaces with this strategy";
		private const string CHANGE_QFORMULA_TOOLTIP = "Checking this will also change QFormula default settings";

		/// <summary>
		/// Starting style; handleLoad applies it once, because the AppearanceStyle setter ignores a
		/// value equal to this one.
		/// </summary>
		private AppearanceStyle _appearanceStyle = DefaultColors.DEFAULT_STYLE;
		/// <summary>
		/// Starting size; like the style, it is applied on load, since the GlobalFontSize setter
		/// does nothing when given the same value.
		/// </summary>
		private FontSize _globalFontSize = FontSize.ExtraSmall;
		private ISymbolModelPresenter _symbolModelPresenter;

		private string _title;
		private bool _qFormulaButtonVisible;
		private string _qFormulaButtonText;
		private bool _applyToAllTradingInterfacesVisible;
		private bool _copyExecutionPatternEnabled;
		private string _customSymbolTooltip;
		/// <summary>
		/// Stays -1 until the first SetBoundsCore call; WndProc passes it to FormUtil when handling
		/// WM_GETMINMAXINFO.
		/// </summary>
		private int _proposedWidth = -1;

		/// <summary>
		/// Lower bound for the client width in adjustFormSize, so a narrow view cannot shrink the
		/// dialog below it.
		/// </summary>
		private const int MIN_DIALOG_WIDTH = 297;

		private const int WM_GETMINMAXINFO = 0x0024;
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_ENTERSIZEMOVE = 0x0231;
		private const int WM_EXITSIZEMOVE = 0x0232;
		private const int WM_COMMANDHELP = 0x0365;
		private const int WM_HELPHITTEST = 0x0366;

		/// <summary>
		/// The default constructor
		/// </summary>
		public GenericTradingParametersDialog()
		{
			// Must run first, because every later step reads designer-created controls.
			InitializeComponent();
			Icon = BrandingHelper.Instance.Icon;

			// Tooltip items copy the form Font when they are built, so OnGlobalFontSizeChanged
			// builds them again.
			initializeToolTips();
			initializeFontContextMenu();

			// Seeds _title from the designer caption so the Title getter matches the window text
			// before any assignment.
			_title = Text;

			_qFormulaButtonVisible = true;
			_qFormulaButtonText = _qFormulaButton.Text;

			_applyToAllTradingInterfacesVisible = true;
			_copyExecutionPatternEnabled = false;
		}

		/// <summary>
		/// Establishes the coloring and appearance of the dialog
		/// </summary>
		/// <param name="appearanceStyle">This determines the coloring of the dialog</param>
		protected virtual void ApplyAppearanceStyle(AppearanceStyle appearanceStyle)
		{
			// The OK button's appearance also acts as the style source: the SymbolModelPresenter
			// setter reads it to style each new presenter.
			_qFormulaButton.Appearance = appearanceStyle;
			_okButton.Appearance = appearanceStyle;
			_cancelButton.Appearance = appearanceStyle;
			_applyButton.Appearance = appearanceStyle;

			// This can run on load before any presenter is assigned.
			if (_symbolModelPresenter != null)
			{
				_symbolModelPresenter.ApplyAppearanceStyle(appearanceStyle);
			}
		}

		/// <summary>
		/// Changes the global font size of the trading parameters dialog.
		/// </summary>
		protected void OnGlobalFontSizeChanged()
		{
			// The numeric value of the FontSize enum is used directly as the pixel height of the
			// new font.
			int globalFontSize = (int)_globalFontSize;
			Font globalFont = new Font(Font.Name, globalFontSize, GraphicsUnit.Pixel);
			// ApplyDialogFont receives two actions: one sets the form and child fonts, the other
			// refits only the width (adjustWidth true, adjustHeight false) to the view's preferred
			// size.
			VerticalLayoutDialogUtil.ApplyDialogFont(this,
			                                         () =>
			                                         {
			                                         	Font = globalFont;
			                                         	ApplyGlobalFont(globalFont);
			                                         },
			                                         () =>
			                                         {
			                                         	if (SymbolModelPresenter != null)
			                                         		adjustFormSize(SymbolModelPresenter.View.GetPreferredSize(Size.Empty),
			                                         		               true,
			                                         		               false);
			                                         });
			// update font menu
			foreach (ToolStripItem item in _fontContextMenu.Items)
			{
				// Only the four size items have a FontSize Tag (set in initializeFontContextMenu),
				// so the caption, separators and copy item are skipped.
				var menuItem = item as QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
				if (menuItem != null && menuItem.Tag != null)
				{
					menuItem.Checked = ((FontSize)menuItem.Tag) == GlobalFontSize;
				}
			}

			// re-init tooltip font
			initializeToolTips();
		}

		/// <summary>
		/// Sets the overall font for the dialog.
		/// </summary>
		/// <param name="globalFont">This is the font that we are setting for the entire dialog</param>
		protected virtual void ApplyGlobalFont(Font globalFont)
		{
			// The symbol caption uses a bold copy of the global font; the hosted view gets the
			// plain font.
			Font symbolFont = new Font(globalFont, FontStyle.Bold);
			_symbolText.Font = symbolFont;
			_fontContextMenu.Font = globalFont;

			if (SymbolModelPresenter != null)
			{
				SymbolModelPresenter.View.Font = globalFont;
			}
		}

		/// <summary>
		/// Processes the ModelCommitRequested event from ISymbolModelPresenter.
		/// </summary>
		protected void OnModelCommitRequested()
		{
			// Raised both by OK, before closing, and by Apply, with the dialog as sender.
			EventsHelper.InvokeEventHandler(ModelCommitRequested, this, EventArgs.Empty);
		}

		/// <inheritdoc />
		/// <remarks>
		/// Captures the width of specified bounds and stores it, so it can be used in
		/// the <see cref="WndProc" /> handler for the WM_GETMINMAXINFO message.
		/// </remarks>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Records the requested width before the base call so WM_GETMINMAXINFO can pin the
			// tracking size to it.
			_proposedWidth = width;
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <inheritdoc />
		/// <remarks>
		/// Handles dialog resizing. To prevent horizontal resizing we react on <see cref="WM_NCHITTEST" />
		/// and <see cref="WM_GETMINMAXINFO" /> messages.
		/// </remarks>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_NCHITTEST:
					// The base computes the hit-test result first, and FormUtil then works on that
					// result in m.
					base.WndProc(ref m);
					FormUtil.DisableHorizontalResizingOfWindow(ref m);
					break;

				case WM_GETMINMAXINFO:
					// The base handler is not called here; FormUtil fills the message using the
					// stored width.
					FormUtil.DisableHorizontalSizeTrackingOfWindow(ref m, _proposedWidth);
					break;

				case WM_HELPHITTEST:
					// Reports the presenter's help context as the message result; with no
					// presenter the result is left as it is and the base is not called.
					if (SymbolModelPresenter != null)
					{
						m.Result = new IntPtr((long)SymbolModelPresenter.HelpContext);
					}
					break;
				case WM_COMMANDHELP:
					if (SymbolModelPresenter != null)
					{
						// Forwards help as ContextHelpRequested and sets a nonzero result to mark
						// the command handled.
						raiseContextHelpRequested(this, new ContextHelpEventArgs(SymbolModelPresenter.HelpContext));
						m.Result = new IntPtr(1);
					}
					break;

				// debug code
				case WM_ENTERSIZEMOVE:
					// Logs bounds and symbol when a move or resize starts and ends; the message is
					// still passed to the base.
					Log.Info("WM_ENTERSIZEMOVE: {0}, '{1}'", Bounds, _symbolText.Text);
					base.WndProc(ref m);
					break;
				case WM_EXITSIZEMOVE:
					Log.Info("WM_EXITSIZEMOVE : {0}, '{1}'", Bounds, _symbolText.Text);
					base.WndProc(ref m);
					break;

				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// The finally block makes base.Dispose run even if unsubscribing throws.
			try
			{
				if (disposing)
				{
					if (components != null)
					{
						components.Dispose();
					}

					// Both calls read SymbolModelPresenter, which is never cleared here, so the
					// handlers can still be detached.
					unsubscribeModel();
					unsubscribePresenter();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private void handleLoad(object sender, EventArgs e)
		{
			// Applies the default style and font once, because the property setters skip values
			// equal to the fields.
			ApplyAppearanceStyle(_appearanceStyle);
			OnGlobalFontSizeChanged();
		}

		private void handleOKClick(object sender, EventArgs e)
		{
			// Commits only when a presenter exists, then closes with OK, which ShowModal turns
			// into true.
			if (SymbolModelPresenter != null)
				OnModelCommitRequested();

			DialogResult = DialogResult.OK;
			Close();
		}

		private void handleCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void handleApplyClick(object sender, EventArgs e)
		{
			// Commits without closing; Apply stays disabled until the presenter raises
			// ChangesAvailable again.
			OnModelCommitRequested();
			_applyButton.Enabled = false;
		}

		private void handleFontContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Size items carry a FontSize tag; assigning it goes through the setter, so picking
			// the current size does nothing.
			if (e.ClickedItem.Tag is FontSize)
			{
				FontSize fontSize = ((FontSize)e.ClickedItem.Tag);
				GlobalFontSize = fontSize;
			}

			if (e.ClickedItem == _fontMenuItemCopyExecutionPattern)
			{
				// The pattern is obtained by raising ExecutionPatternRequested; an empty or null
				// result copies nothing.
				var executionPattern = requestExecutionPattern();
				if (string.IsNullOrEmpty(executionPattern))
					return;

				try
				{
					// An ExternalException, for example when the clipboard cannot be opened, is
					// logged as a warning; any other failure is logged as an error.
					Clipboard.SetText(executionPattern);
				}
				catch (ExternalException ex)
				{
					Log.Warn(ex, "[GenericTradingParametersDialog.handleFontContextMenuItemClicked] Failed to copy data to clipboard.");
				}
				catch (Exception ex)
				{
					Log.Error(ex, "[GenericTradingParametersDialog.handleFontContextMenuItemClicked] Failed to copy data to clipboard.");
				}
			}
		}

		private void handleSymbolTextEllipsisToolTipRequested(object sender, EventArgs e)
		{
			// The label raises this when its ellipsis state matters, so the symbol tooltip is
			// rebuilt.
			initializeSymbolLabelToolTip();
		}

		#region ITradingParametersDialog
		/// <inheritdoc />
		public event EventHandler<ContextHelpEventArgs> ContextHelpRequested;
		private void raiseContextHelpRequested(object sender, ContextHelpEventArgs args)
		{
			EventsHelper.InvokeEventHandler(ContextHelpRequested, sender, args);
		}
		#endregion ITradingParametersDialog

		#region ITradingParametersPresenter
		/// <inheritdoc />
		void ITradingParametersPresenter.Show(IWin32Window owner)
		{
			// Modeless use shows Apply and the QFormula button.
			_applyButton.Visible = true;
			QFormulaButtonVisible = true;

			// Falls back to no owner when the owner is null or has no window handle.
			if(owner != null && owner.Handle != IntPtr.Zero)
                Show(owner);
			else
				Show();
		}

		/// <inheritdoc />
		bool ITradingParametersPresenter.ShowModal(IWin32Window owner)
		{
			// Modal use hides Apply, the QFormula button and the defaults checkbox; the result is
			// true only when the dialog closes through OK.
			_applyButton.Visible = false;
			QFormulaButtonVisible = ChangeQFormulaDefaultsVisible = false;

			DialogResult result;
			if(owner != null && owner.Handle != IntPtr.Zero)
				result = ShowDialog(owner);
			else
				result = ShowDialog();

			return result == DialogResult.OK;
		}

		/// <inheritdoc />
		public void Reset()
		{
			// Setting null unhooks the presenter, clears the hosted view, disables the buttons and
			// blanks the symbol; the custom tooltip is dropped as well.
			SymbolModelPresenter = null;
			SetSymbolTooltip(null);
		}
		#endregion ITradingParametersPresenter

		#region ITradingParametersView
		/// <inheritdoc />
		public AppearanceStyle AppearanceStyle
		{
			[DebuggerStepThrough]
			get { return _appearanceStyle; }
			set
			{
				if (_appearanceStyle == value)
					return;

				_appearanceStyle = value;
				ApplyAppearanceStyle(_appearanceStyle);
			}
		}

		/// <inheritdoc />
		public FontSize GlobalFontSize
		{
			[DebuggerStepThrough]
			get { return _globalFontSize; }
			set
			{
				// Listeners are told before the fonts change, so at that point the form still
				// shows the old font.
				if (_globalFontSize == value)
					return;

				_globalFontSize = value;
				if (GlobalFontSizeChanged != null)
					GlobalFontSizeChanged(this, new FontSizeChangeEventArgs(_globalFontSize));

				OnGlobalFontSizeChanged();
			}
		}

		/// <inheritdoc />
		public string Title
		{
			[DebuggerStepThrough]
			get { return _title; }
			set
			{
				// Keeps the field and the window caption in step.
				_title = Text = value;
			}
		}

		/// <inheritdoc />
		public bool QFormulaButtonVisible
		{
			[DebuggerStepThrough]
			get { return _qFormulaButtonVisible; }
			// The field keeps the requested value because a control's Visible reads false while
			// its form is hidden.
			set { _qFormulaButtonVisible = _qFormulaButton.Visible = value; }
		}

		/// <inheritdoc />
		public string QFormulaButtonText
		{
			[DebuggerStepThrough]
			get { return _qFormulaButtonText; }
			set { _qFormulaButtonText = _qFormulaButton.Text = value; }
		}

		/// <inheritdoc />
		public event EventHandler QFormulaActionRequested
		{
			// Handlers are attached straight to the button's Click, so the sender they receive is
			// the button.
			add { _qFormulaButton.Click += value; }
			remove { _qFormulaButton.Click -= value; }
		}

		/// <inheritdoc />
		public bool ApplyToAllTradingInterfacesVisible
		{
			[DebuggerStepThrough]
			get { return _applyToAllTradingInterfacesVisible; }
			set { _applyToAllTradingInterfacesVisible = _applyToAllTradingInterfacesCheckBox.Visible = value; }
		}

		/// <inheritdoc />
		public bool ApplyToAllTradingInterfacesChecked
		{
			[DebuggerStepThrough]
			get { return _applyToAllTradingInterfacesCheckBox.Checked; }
			set { _applyToAllTradingInterfacesCheckBox.Checked = value; }
		}

		/// <inheritdoc />
		public bool ChangeQFormulaDefaultsVisible
		{
			// No backing field: this reads the control's Visible, which is false while the form is
			// not shown.
			[DebuggerStepThrough]
			get { return _changeQFormulaDefaultsCheckBox.Visible; }
			set { _changeQFormulaDefaultsCheckBox.Visible = value; }
		}

		/// <inheritdoc />
		public bool ChangeQFormulaDefaultsChecked
		{
			[DebuggerStepThrough]
			get { return _changeQFormulaDefaultsCheckBox.Checked; }
			set { _changeQFormulaDefaultsCheckBox.Checked = value; }
		}

		/// <inheritdoc />
		public event EventHandler<FontSizeChangeEventArgs> GlobalFontSizeChanged;

		/// <inheritdoc />
		public event EventHandler ModelCommitRequested;

		/// <inheritdoc />
		public event EventHandler<ExecutionPatternRequestedEventArgs> ExecutionPatternRequested;

		/// <inheritdoc />
		public bool CopyExecutionPatternEnabled
		{
			[DebuggerStepThrough]
			get { return _copyExecutionPatternEnabled; }
			// One value drives the menu item, its separator and the field together.
			set { _fontMenuItemCopyExecutionPattern.Visible = _fontMenuExecutionPatternSeparator.Visible = _copyExecutionPatternEnabled = value; }
		}
		#endregion ITradingParametersView

		#region ITradingParametersPresenter
		/// <inheritdoc />
		public void SetSymbolTooltip(string customSymbolTooltip)
		{
			// Ignores an unchanged value; null or empty falls back to the ellipsis-based tooltip.
			if (_customSymbolTooltip == customSymbolTooltip) return;
			_customSymbolTooltip = customSymbolTooltip;
			initializeSymbolLabelToolTip();
		}
		#endregion ITradingParametersPresenter

		#region ITradingParametersView / ITradingParametersPresenter

		/// <inheritdoc />
		public ISymbolModelPresenter SymbolModelPresenter
		{
			[DebuggerStepThrough]
			get { return _symbolModelPresenter; }
			set
			{
				// Suspends layout so that removing and adding the view triggers a single layout
				// pass.
				SuspendLayout();

				// Apply is disabled on every assignment, even of the same presenter, until
				// ChangesAvailable fires.
				_applyButton.Enabled = false;
				// Detaches the model handler from the current presenter; it runs even when the
				// presenter is the same, because subscribeModel attaches it again below.
				unsubscribeModel();
				// Assigning the same presenter keeps its view and presenter subscriptions and only
				// refreshes the model hook and control state.
				bool switchingModel = _symbolModelPresenter != value;
				if (switchingModel)
				{
					unsubscribePresenter();
					_modelViewWrapperPanel.Controls.Clear();
				}

				// Without a presenter or a model there is nothing to commit, so the commit-related
				// controls are disabled and the color is reset.
				if (value == null || value.SymbolModel == null)
				{
					_applyToAllTradingInterfacesCheckBox.Enabled = false;
					_changeQFormulaDefaultsCheckBox.Visible = false;
					_qFormulaButton.Enabled = false;
					_okButton.Enabled = false;
					_symbolText.Text = string.Empty;
					ResetBackColor();
				}

				_symbolModelPresenter = value;

				Control view = null;
				if (SymbolModelPresenter != null)
				{
					// NOTE: we determine here the appearance style based on configured button.
					SymbolModelPresenter.ApplyAppearanceStyle(_okButton.Appearance);
					// The view is passed through EnsureArgumentNotNull and its returned value is
					// what gets hosted.
					view = QUAREVIAUtils.EnsureArgumentNotNull(SymbolModelPresenter.View);
					if (switchingModel)
						view.Font = Font;
					subscribeModel();
					ISymbolModel model = SymbolModelPresenter.SymbolModel;
					if (model != null)
					{
						BackColor = model.SymbolColor;
						_symbolText.Text = model.Symbol;
						_okButton.Enabled = true;
						_qFormulaButton.Enabled = true;
						_applyToAllTradingInterfacesCheckBox.Enabled = true;

						// The defaults checkbox is shown only for QFormula models.
						_changeQFormulaDefaultsCheckBox.Visible = model.IsQFormula;
					}

					if (switchingModel)
					{
						// The view fills the wrapper panel, whose size adjustFormSize compares
						// with the view's preferred size.
						subscribePresenter();
						view.Dock = DockStyle.Fill;
						_modelViewWrapperPanel.Controls.Add(view);
					}
				}

				ResumeLayout( /*performLayout*/true);

				// Runs after layout resumes, so the panel width used in adjustFormSize is current.
				if (view != null)
					adjustFormSize(view.GetPreferredSize(Size.Empty), true, false);
			}
		}
		#endregion ITradingParametersView / ITradingParametersPresenter

		#region model event handlers

		private void handleModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			// Only SymbolColor is tracked; it keeps the dialog background matching the model.
			if (args.PropertyName == "SymbolColor")
			{
				BackColor = SymbolModelPresenter.SymbolModel.SymbolColor;
			}
		}

		private void handleChangesAvailable(object sender, EventArgs args)
		{
			// Re-enables Apply after handleApplyClick or a presenter switch disabled it.
			_applyButton.Enabled = true;
		}

		#endregion model event handlers

		private void initializeFontContextMenu()
		{
			// These tags tie the menu items to FontSize values for the click handler and the
			// check-mark update.
			_fontMenuItemExtraSmall.Tag = FontSize.ExtraSmall;
			_fontMenuItemSmall.Tag = FontSize.Small;
			_fontMenuItemMedium.Tag = FontSize.Medium;
			_fontMenuItemLarge.Tag = FontSize.Large;
		}

		private void adjustFormSize(Size preferredViewSize, bool adjustWidth, bool adjustHeight)
		{
			// Grows the client width by the gap between preferred and actual panel width, for
			// example 301 + (350 - 301) = 350; a preferred width of 250 gives 252, which is raised
			// to 297.
			int width = ClientSize.Width + (adjustWidth ? preferredViewSize.Width - _modelViewWrapperPanel.Width : 0);
			int height = ClientSize.Height + (adjustHeight ? preferredViewSize.Height - _modelViewWrapperPanel.Height : 0);

			// The non-client height (window height minus client height) is subtracted so the whole
			// window fits the primary monitor's maximized height; the height is capped even when
			// only the width is adjusted.
			int windowBorderYThickness = Height - ClientSize.Height;
			int maxClientHeight = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - windowBorderYThickness;

			if (height > maxClientHeight)
				height = maxClientHeight;

			ClientSize = new Size(Math.Max(MIN_DIALOG_WIDTH, width), height);
		}

		private void subscribePresenter()
		{
			// With no presenter there is nothing to attach to; the same guard appears in the three
			// companion methods.
			if (SymbolModelPresenter == null)
				return;
			SymbolModelPresenter.ContextHelpRequested += raiseContextHelpRequested;

			SymbolModelPresenter.ChangesAvailable += handleChangesAvailable;
		}

		private void subscribeModel()
		{
			if (SymbolModelPresenter == null)
				return;
			var model = SymbolModelPresenter.SymbolModel;
			if (model == null)
				return;

			model.PropertyChanged += handleModelPropertyChanged;
		}

		private void unsubscribeModel()
		{
			if (SymbolModelPresenter == null)
				return;
			var model = SymbolModelPresenter.SymbolModel;
			if (model == null)
				return;

			model.PropertyChanged -= handleModelPropertyChanged;
		}

		private void unsubscribePresenter()
		{
			if (SymbolModelPresenter == null)
				return;
			SymbolModelPresenter.ContextHelpRequested -= raiseContextHelpRequested;

			SymbolModelPresenter.ChangesAvailable -= handleChangesAvailable;
		}

		private void initializeToolTips()
		{
			// Each tooltip is created with the current form Font.
			setToolTip(_qFormulaButton, QFORMULA_TOOLTIP);
			setToolTip(_applyToAllTradingInterfacesCheckBox, APPLY_ALL_TOOLTIP);
			setToolTip(_changeQFormulaDefaultsCheckBox, CHANGE_QFORMULA_TOOLTIP);
			initializeSymbolLabelToolTip();
		}

		private void initializeSymbolLabelToolTip()
		{
			// A custom tooltip wins; otherwise the full symbol text is shown only when the label
			// is cut off, and the tooltip is cleared when it is not.
			if (!string.IsNullOrEmpty(_customSymbolTooltip))
			{
				setToolTip(_symbolText, _customSymbolTooltip);
				return;
			}
			if (_symbolText.IsEllipsisVisible)
				setToolTip(_symbolText, _symbolText.Text);
			else
				_toolTip.SetItems(_symbolText, null);
		}

		private void setToolTip(Control control, string toolTipText)
		{
			// Each call replaces the control's tooltip items with a single text item.
			var toolTipItems = new ToolTipItemsCollection();
			var toolTipItem = new TextToolTipItem(toolTipText)
					{
						Font = Font
					};
			toolTipItems.Add(toolTipItem);
			_toolTip.SetItems(control, toolTipItems);
		}

		private string requestExecutionPattern()
		{
			// Handlers fill ExecutionPattern on the shared args object, which is read back after
			// they have all run.
			var args = new ExecutionPatternRequestedEventArgs();
			EventsHelper.InvokeEventHandler(ExecutionPatternRequested, this, args);
			return args.ExecutionPattern;
		}
	}
}
