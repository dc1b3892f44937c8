/*
 * Shows an editor for one watch list: a name field, a group-operator row with a combo box and a
 * plus button, and a vertical grid whose rows a FilteringGroupBuilder fills. The metadata
 * constructor creates the builder first, then the grid, both panels, tooltips and fonts, and
 * finally the Agneta model over the grid. When the builder raises DataAttached, the handler copies
 * its name, operator and edit permissions into the controls. User edits flow back through the
 * builder: the name on Return or validation, the operator when a combo selection is committed, and
 * new filters from the plus button. A rejected name posts at most one warning at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.HelpersContract;
using QUAREVIA.Framework.UI.Controls.Helpers.Agneta;
using QUAREVIA.Framework.UI.Controls.Styles;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.UI.VisualParameters.GridBuilders;
using QUAREVIA.Market.UI.VisualParametersContract;
using MessageBox = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox;
using MessageBoxButtons = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxButtons;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;

namespace QUAREVIA.Market.UI.VisualParameters
{
	public partial class WatchListBuilderPresenter : UserControl, 
		IVisualParametersPresenter, 
		IContextHelpProvider
	{
		/// <summary>
		/// Passed to the grid builder as the first column it may place data in.
		/// </summary>
		private const int FIRST_DATA_COLUMN_INDEX = 0;
		private const string INVALID_WATCH_LIST_NAME_WARNING_TITLE = "Invalid watch list name";
		private const string INVALID_WATCH_LIST_NAME_WARNING_MESSAGE = "Each watch list must be not empty and have a unique name";

		/// <summary>
		/// Drop-down and text columns are sized in font heights, so they scale when the font
		/// changes. The button column stays at a fixed 21 pixels.
		/// </summary>
		private static readonly ColumnWidth _dropDownCellColumnWidth = new ColumnWidth(10.3f, ColumnWidthUnit.FontHeight);
		private static readonly ColumnWidth _textEditCellColumnWidth = new ColumnWidth(6.75f, ColumnWidthUnit.FontHeight);
		private static readonly ColumnWidth _buttonCellColumnWidth = new ColumnWidth(21f, ColumnWidthUnit.Pixel);

		private FilteringGroupBuilder _gridBuilder;
		private IAgnetaModel _agnetaModel;
		private AlgorythmicButtonStyle _plusButtonStyle;
		/// <summary>
		/// Non-null while a warning is posted but not yet shown. This keeps repeated failed commits
		/// from queuing several message boxes.
		/// </summary>
		private System.IAsyncResult _showInvalidWatchListNameWarningAsyncResult;

		public WatchListBuilderPresenter()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Order matters: the panels and the grid read captions and metadata from the builder, and
		/// updateInnerFonts needs the combo items already added so it can measure them.
		/// </summary>
		public WatchListBuilderPresenter(IMetadataProvider metadataProvider)
			: this()
		{
			initializeGridBuilder();
			initializeGridControl(metadataProvider);
			initializeWatchListNamePanel();
			intializeFilteringGroupOperatorPanel();
			Utility.InitializeDialogToolTip(_toolTip);
			updateInnerFonts();
			_agnetaModel = new VerticalGridAgnetaModel(_gridControl);
		}

		#region IVisualParametersPresenter Members

		public Control View
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this;
			}
		}

		public IAgnetaModel AgnetaModel
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _agnetaModel;
			}
		}

		public IVisualParametersEditor Editor
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _gridBuilder;
			}
		}

		public void SetAppearanceStyle(Framework.Core.PreferencesContract.SystemWide.QUAREVIAButtonStyle appearanceStyle)
		{
		}

		#endregion

		#region IContextHelpProvider Members

		public int? HelpId
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _gridBuilder.Metadata.HelpId;
			}
		}

		#endregion

		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);
			updateInnerFonts();
		}

		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			return _gridControl.GetPreferredSize(proposedSize);
		}

		/// <summary>
		/// SetToolTip returns an object whose Font is set, so the tooltip text uses this control's
		/// current font.
		/// </summary>
		private void setToolTip(Control control, string toolTipText)
		{
			_toolTip.SetToolTip(control, toolTipText)
				.Font = Font;
		}

		private void intializeToolTips()
		{
			// Without a builder, for example after the parameterless constructor, or without
			// metadata, there is no tooltip text to show.
			if ((_gridBuilder == null) || !_gridBuilder.HasMetadata)
			{
				return;
			}
			setToolTip(_filteringGroupOperatorComboBox, _gridBuilder.GetTooltip(FilteringGroupParameters.GroupOperator));
			setToolTip(_plusButton, _gridBuilder.Metadata.PlusButtonMetadata.ToolTip);
		}

		/// <summary>
		/// Pushes the control's font into the grid builder and the child controls, then sizes the
		/// operator row. Because tooltips are rebuilt at the end, they also pick up the new font.
		/// </summary>
		private void updateInnerFonts()
		{
			SuspendLayout();
			if (_gridBuilder != null)
			{
				_gridBuilder.OnGridFontChanged();
			}
			_watchListNamePanel.SuspendLayout();
			_watchListNameLabel.Font = Font;
			_watchListNameTextBox.Font = Font;
			_watchListNamePanel.ResumeLayout(true);
			_filteringGroupOperatorPanel.SuspendLayout();
			_filteringGroupOperatorPostfixLabel.Font = Font;
			_filteringGroupOperatorPrefixLabel.Font = Font;
			_filteringGroupOperatorComboBox.Font = Font;
			// The operator row matches the name row's height minus the text box margins. For
			// example, a preferred panel height of 27 minus margins of 3+3 gives 21.
			int preferredRowHeight = _watchListNamePanel.GetPreferredSize(System.Drawing.Size.Empty).Height - _watchListNameTextBox.Margin.Vertical;
			updateFilteringGroupOperatorComboBoxWidth();
			updateFilteringGroupOperatorComboBoxMargin(preferredRowHeight);
			_filteringGroupOperatorPanel.Height = preferredRowHeight;
			_filteringGroupOperatorPanel.ResumeLayout(true);
			ResumeLayout(true);
			intializeToolTips();
		}

		/// <summary>
		/// Uses the widest item caption as measured in the combo's font, then adds
		/// MinimumSize.Width for the non-text part. A widest caption of 30 with the designer
		/// minimum of 11 gives 41. Empty captions are skipped, and with no items the width is just
		/// the minimum.
		/// </summary>
		private void updateFilteringGroupOperatorComboBoxWidth()
		{
			int width = 0;
			foreach (var item in _filteringGroupOperatorComboBox.Items)
			{
				string stringValue = _filteringGroupOperatorComboBox.GetItemText(item);
				if (!string.IsNullOrEmpty(stringValue))
				{
					int itemWidth = TextRenderer.MeasureText(stringValue, _filteringGroupOperatorComboBox.Font).Width;
					width = System.Math.Max(width, itemWidth);
				}
			}
			_filteringGroupOperatorComboBox.Width = _filteringGroupOperatorComboBox.MinimumSize.Width + width;
		}

		/// <summary>
		/// Splits the extra row height between the top and bottom margins to centre the combo
		/// vertically. A row of 21 with a combo 16 high gives 5, so the top margin is 2 and the
		/// bottom is 3. A combo taller than the row gets zero margins.
		/// </summary>
		private void updateFilteringGroupOperatorComboBoxMargin(int preferredRowHeight)
		{
			int verticalAdjusting = preferredRowHeight - _filteringGroupOperatorComboBox.Height;
			verticalAdjusting = System.Math.Max(0, verticalAdjusting);
			int marginTop = verticalAdjusting / 2;
			int marginBottom = verticalAdjusting - marginTop;
			System.Windows.Forms.Padding oldMargin = _filteringGroupOperatorComboBox.Margin;
			_filteringGroupOperatorComboBox.Margin = new System.Windows.Forms.Padding(oldMargin.Left, marginTop, oldMargin.Right, marginBottom);
		}

		private void initializeWatchListNamePanel()
		{
			_watchListNameLabel.Text = _gridBuilder.GetCaption(FilteringGroupParameters.WatchListName);
			_watchListNameTextBox.InitialText = _gridBuilder.GetCaption(FilteringGroupParameters.WatchListNameWatermark);
		}

		private void intializeFilteringGroupOperatorPanel()
		{
			_filteringGroupOperatorPanel.BackColor = _gridBuilder.BackColor;
			_filteringGroupOperatorPrefixLabel.Text = _gridBuilder.GetCaption(FilteringGroupParameters.GroupOperatorPrefix);
			_filteringGroupOperatorPostfixLabel.Text = _gridBuilder.GetCaption(FilteringGroupParameters.GroupOperatorPostfix);
			intializeFilteringGroupOperatorComboBox();
			initializePlusButton();
		}

		private void initializePlusButton()
		{
			// Supplies the hover and pressed colours. The image itself is drawn separately so it
			// can reflect the enabled state.
			_plusButtonStyle = new AlgorythmicButtonStyle(_gridBuilder);
			updatePlusButtonImage();
			_plusButton.FlatAppearance.MouseOverBackColor = _plusButtonStyle.MouseOverBackColor;
			_plusButton.FlatAppearance.MouseDownBackColor = _plusButtonStyle.PressedBackColor;
		}

		private void releasePlusButton()
		{
			// Passing null disposes the current image before the style is released.
			setPlusButtonImage(null);
			DisposeUtility.Dispose(ref _plusButtonStyle);
		}

		private void updatePlusButtonImage()
		{
			// The plus image colour follows Enabled, so this must run again whenever the button's
			// Enabled changes.
			var color = _plusButton.Enabled ? DefaultColors.TEXT_GLOBAL_COLOR_HIGHLIGHT : DefaultColors.TEXT_GLOBAL_COLOR_DISABLED;
			System.Drawing.Image image = ResourceUtils.CreatePlusButtonImage(color);			
			setPlusButtonImage(image);
		}

		/// <summary>
		/// Swaps in the new image and disposes the old one, unless both are the same instance.
		/// </summary>
		private void setPlusButtonImage(System.Drawing.Image backgroundImage)
		{
			System.Drawing.Image oldImage = _plusButton.BackgroundImage;
			_plusButton.BackgroundImage = backgroundImage;
			if (!object.ReferenceEquals(oldImage, backgroundImage))
			{
				DisposeUtility.Dispose(ref oldImage);
			}
		}

		private void intializeFilteringGroupOperatorComboBox()
		{
			_filteringGroupOperatorComboBox.TextRegionStyle = new AlgorythmicButtonStyle(_gridBuilder);
			_filteringGroupOperatorComboBox.AutoDropDownWidth = false;
			_filteringGroupOperatorComboBox.ForceFocusRectangle = true;
			// The items are the caption strings. GroupOperatorCaptions is looked up both ways: by
			// caption when a selection is committed and by operator when data attaches.
			var filteringGroupOperators = CollectionsUtil.ListDynamicCast<string, object>(_gridBuilder.Metadata.GroupOperatorCaptions.Keys).ToArray();
			_filteringGroupOperatorComboBox.Items.AddRange(filteringGroupOperators);
		}

		private void initializeGridControl(IMetadataProvider metadataProvider)
		{
			_gridControl.MaxToolTipWidth = 285;
			_gridControl.AutoCompacting = false;
			// Auto-compacting stays off while the six columns and the builder's rows are added,
			// and it is switched on only once the grid is complete.
			using (new GridLayoutSuspender(_gridControl))
			{
				_gridControl.Columns.Add(new Column(string.Empty, _dropDownCellColumnWidth) { HasGridLines = false });
				_gridControl.Columns.Add(new Column(string.Empty, _dropDownCellColumnWidth) { HasGridLines = false });
				_gridControl.Columns.Add(new Column(string.Empty, _dropDownCellColumnWidth) { HasGridLines = false });
				_gridControl.Columns.Add(new Column(string.Empty, _textEditCellColumnWidth));
				_gridControl.Columns.Add(new Column(string.Empty, _textEditCellColumnWidth));
				_gridControl.Columns.Add(new Column(string.Empty, _buttonCellColumnWidth));
				var gridBuilderInfo = new VisualParametersGridBulderInfo(_gridControl, null, metadataProvider, FIRST_DATA_COLUMN_INDEX);
				_gridBuilder.AddToGrid(gridBuilderInfo);
				_gridControl.AutoCompacting = true;
			}
		}

		/// <summary>
		/// Runs each time the builder gets new data. A null group operator leaves the combo with no
		/// selection, and CommitSelection applies the new selection in the combo.
		/// </summary>
		private void onGridBuilderDataAttached(object sender, System.EventArgs e)
		{
			resetWatchListName();
			_watchListNameTextBox.Enabled = _gridBuilder.CanEditWatchListName;
			FilteringGroupOperator? filteringGroupOperator = _gridBuilder.GroupOperator;
			string filteringGroupOperatorCaption = filteringGroupOperator.HasValue ? _gridBuilder.Metadata.GroupOperatorCaptions[filteringGroupOperator.Value] : null;
			_filteringGroupOperatorComboBox.SelectedItem = filteringGroupOperatorCaption;
			_filteringGroupOperatorComboBox.CommitSelection();
			_filteringGroupOperatorComboBox.Enabled = _gridBuilder.CanEditGroupOperator;
			// The image is refreshed after Enabled is set so its colour matches the new state.
			_plusButton.Enabled = _gridBuilder.CanAddNewSimpleFilter;
			updatePlusButtonImage();
		}

		private void initializeGridBuilder()
		{
			_gridBuilder = new FilteringGroupBuilder();
			_gridBuilder.DataAttached += onGridBuilderDataAttached;
		}

		private void releaseGridBuilder()
		{
			if (_gridBuilder == null)
			{
				return;
			}
			// Unsubscribes before disposing, so the handler holds no reference to the disposed
			// builder.
			_gridBuilder.DataAttached -= onGridBuilderDataAttached;
			DisposeUtility.Dispose(ref _gridBuilder);
		}

		private void onPlusButtonClick(object sender, System.EventArgs e)
		{
			_gridBuilder.AddNewSimpleFilter();
		}

		private void onWatchListNameTextBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A rejected name cancels validation and keeps focus in the text box. The warning
			// itself is posted by commitWatchListName.
			e.Cancel = !commitWatchListName();
			if (e.Cancel)
			{
				_watchListNameTextBox.Focus();
			}
		}

		private void onWatchListNameTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Escape restores the builder's name and Return commits the typed text. Only these two
			// keys are marked handled and suppressed; other keys return early and reach the text
			// box as usual.
			switch (e.KeyData)
			{
				case Keys.Escape:
				{
					resetWatchListName();
					break;
				}
				case Keys.Return:
				{
					commitWatchListName();
					break;
				}
				default:
				{
					return;
				}
			}
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		private bool commitWatchListName()
		{
			string watchListName = _watchListNameTextBox.Text;
			// The builder may adjust the name through the ref parameter, so the accepted form is
			// written back to the text box.
			if (_gridBuilder.CommitWatchListName(ref watchListName))
			{
				_watchListNameTextBox.Text = watchListName;
				// Clearing the flag makes any warning that is already posted return without
				// showing.
				_showInvalidWatchListNameWarningAsyncResult = null;
				return true;
			}
			if (_showInvalidWatchListNameWarningAsyncResult == null)
			{
				// BeginInvoke delays the message box until the current event, such as Validating,
				// has finished, instead of opening it inside that event.
				_showInvalidWatchListNameWarningAsyncResult = _watchListNameTextBox.BeginInvoke(new System.Windows.Forms.MethodInvoker(showInvalidWatchListNameWarning));
			}
			return false;
		}

		private void showInvalidWatchListNameWarning()
		{
			// The flag is null when a successful commit happened after the warning was posted.
			if (_showInvalidWatchListNameWarningAsyncResult == null)
			{
				return;
			}
			try
			{
				var windowOwner = ParentForm ?? FormUtil.FindForm(this);
				MessageBox.Show(windowOwner, INVALID_WATCH_LIST_NAME_WARNING_MESSAGE, INVALID_WATCH_LIST_NAME_WARNING_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				resetListNameTextBox();
			}
			finally
			{
				// Cleared even if showing the box throws, so later failures can post a new
				// warning.
				_showInvalidWatchListNameWarningAsyncResult = null;
			}
		}

		/// <summary>
		/// Brings focus back and selects all the text for retyping. If the field was emptied, the
		/// builder's name is restored first.
		/// </summary>
		private void resetListNameTextBox()
		{
			_watchListNameTextBox.Focus();
			if (string.IsNullOrEmpty(_watchListNameTextBox.Text))
			{
				resetWatchListName();
			}
			_watchListNameTextBox.SelectAll();
		}

		private void resetWatchListName()
		{
			_watchListNameTextBox.Text = _gridBuilder.WatchListName;
		}

		private void onFilteringGroupOperatorComboBoxSelectionChangeCommitted(object sender, System.EventArgs e)
		{
			string filteringGroupOperatorCaption = _filteringGroupOperatorComboBox.SelectedItem as string;
			// A missing or non-string selection is ignored, so it never reaches the caption
			// lookup.
			if (string.IsNullOrEmpty(filteringGroupOperatorCaption))
			{
				return;
			}
			var filteringGroupOperator = _gridBuilder.Metadata.GroupOperatorCaptions[filteringGroupOperatorCaption];
			_gridBuilder.CommitGroupOperator(filteringGroupOperator);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_agnetaModel = null;
				// The plus button image and style are released before the builder is disposed. The
				// components container also owns the tooltip.
				releasePlusButton();
				releaseGridBuilder();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
