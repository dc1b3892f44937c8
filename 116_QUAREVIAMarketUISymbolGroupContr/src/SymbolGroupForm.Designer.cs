using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace QUAREVIA.Market.UI.SymbolGroup.Controls
{
	public partial class SymbolGroupForm
	{
		private IContainer components;
		private TableLayoutPanel _tableLayoutPanelTop;
		private Panel _panelBottom;
		private Framework.UI.Controls.Button.Button _buttonOk;
		private Framework.UI.Controls.Button.Button _buttonCancel;
		private Framework.UI.Controls.Button.Button _buttonApply;
		private Label _labelName;
		private Framework.UI.Controls.ComboBox.ComboBox _comboBoxExGroup;
		private Framework.UI.Controls.TextBox.TextEntryField _symbolTextBox;
		private Framework.UI.Controls.Button.Button _buttonAdd;
		private Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.BaseGrid _baseGridSymbols;
		protected BindingSource _bindingSourceSymbols;
		private GridBoundColumn _nameColumn;
		private GridBoundColumn _descriptionColumn;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			var baseStyle = new GridBaseStyle();
			var baseStyle2 = new GridBaseStyle();
			var baseStyle3 = new GridBaseStyle();
			var baseStyle4 = new GridBaseStyle();
			var styleInfo = new GridStyleInfo();
			new ComponentResourceManager(typeof(SymbolGroupForm));
			_tableLayoutPanelTop = new TableLayoutPanel();
			_labelName = new Label();
			_comboBoxExGroup = new Framework.UI.Controls.ComboBox.ComboBox();
			_symbolTextBox = new Framework.UI.Controls.TextBox.TextEntryField();
			_buttonAdd = new Framework.UI.Controls.Button.Button();
			_panelBottom = new Panel();
			_buttonOk = new Framework.UI.Controls.Button.Button();
			_buttonCancel = new Framework.UI.Controls.Button.Button();
			_buttonApply = new Framework.UI.Controls.Button.Button();
			_baseGridSymbols = new Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.BaseGrid();
			_bindingSourceSymbols = new BindingSource(components);
			_nameColumn = new GridBoundColumn();
			_descriptionColumn = new GridBoundColumn();
			_panelView.SuspendLayout();
			_tableLayoutPanelTop.SuspendLayout();
			_panelBottom.SuspendLayout();
			((ISupportInitialize)(_baseGridSymbols)).BeginInit();
			((ISupportInitialize)(_bindingSourceSymbols)).BeginInit();
			SuspendLayout();
			// 
			// _panelView
			// 
			_panelView.Controls.Add(_baseGridSymbols);
			_panelView.Controls.Add(_panelBottom);
			_panelView.Controls.Add(_tableLayoutPanelTop);
			_panelView.Size = new System.Drawing.Size(284, 418);
			// 
			// _tableLayoutPanelTop
			// 
			_tableLayoutPanelTop.ColumnCount = 3;
			_tableLayoutPanelTop.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
			_tableLayoutPanelTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_tableLayoutPanelTop.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 104F));
			_tableLayoutPanelTop.Controls.Add(_labelName, 0, 0);
			_tableLayoutPanelTop.Controls.Add(_comboBoxExGroup, 1, 0);
			_tableLayoutPanelTop.Controls.Add(_symbolTextBox, 1, 1);
			_tableLayoutPanelTop.Controls.Add(_buttonAdd, 2, 1);
			_tableLayoutPanelTop.Dock = DockStyle.Top;
			_tableLayoutPanelTop.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanelTop.Name = "_tableLayoutPanelTop";
			_tableLayoutPanelTop.RowCount = 2;
			_tableLayoutPanelTop.RowStyles.Add(new RowStyle());
			_tableLayoutPanelTop.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_tableLayoutPanelTop.Size = new System.Drawing.Size(284, 62);
			_tableLayoutPanelTop.TabIndex = 0;
			// 
			// _labelName
			// 
			_labelName.Anchor = AnchorStyles.Right;
			_labelName.AutoSize = true;
			_labelName.Location = new System.Drawing.Point(9, 9);
			_labelName.Name = "_labelName";
			_labelName.Size = new System.Drawing.Size(38, 13);
			_labelName.TabIndex = 0;
			_labelName.Text = "Name:";
			// 
			// _comboBoxExGroup
			// 
			_comboBoxExGroup.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
			_comboBoxExGroup.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Squared;
			_tableLayoutPanelTop.SetColumnSpan(_comboBoxExGroup, 2);
			_comboBoxExGroup.DropDownWidth = 228;
			_comboBoxExGroup.FormattingEnabled = true;
			_comboBoxExGroup.Location = new System.Drawing.Point(53, 3);
			_comboBoxExGroup.Name = "_comboBoxExGroup";
			_comboBoxExGroup.NextFocus = null;
			_comboBoxExGroup.Size = new System.Drawing.Size(228, 25);
			_comboBoxExGroup.TabIndex = 1;
			_comboBoxExGroup.SelectionChangeCommitted += comboBoxExGroup_SelectionChangeCommitted;
			_comboBoxExGroup.TextChanged += comboBoxExGroup_TextChanged;
			_comboBoxExGroup.DroppingDown += comboBoxExGroup_DroppingDown;
			// 
			// _symbolTextBox
			// 
			_symbolTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
			_symbolTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
			_symbolTextBox.CharacterCasing = CharacterCasing.Upper;
			_symbolTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
			_symbolTextBox.InitialText = "Add a symbol...";
			_symbolTextBox.Location = new System.Drawing.Point(53, 36);
			_symbolTextBox.Name = "_symbolTextBox";
			_symbolTextBox.Size = new System.Drawing.Size(124, 20);
			_symbolTextBox.TabIndex = 2;
			_symbolTextBox.TextChanged += symbolTextBox_TextChanged;
			_symbolTextBox.KeyDown += symbolTextBox_KeyDown;
			// 
			// _buttonAdd
			// 
			_buttonAdd.Anchor = AnchorStyles.Left;
			_buttonAdd.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Squared;
			_buttonAdd.Enabled = false;
			_buttonAdd.Image = null;
			_buttonAdd.Location = new System.Drawing.Point(183, 34);
			_buttonAdd.Name = "_buttonAdd";
			_buttonAdd.Size = new System.Drawing.Size(74, 25);
			_buttonAdd.TabIndex = 3;
			_buttonAdd.Text = "Add";
			_buttonAdd.UseVisualStyleBackColor = true;
			_buttonAdd.Click += buttonAdd_Click;
			// 
			// _panelBottom
			// 
			_panelBottom.Controls.Add(_buttonOk);
			_panelBottom.Controls.Add(_buttonCancel);
			_panelBottom.Controls.Add(_buttonApply);
			_panelBottom.Dock = DockStyle.Bottom;
			_panelBottom.Location = new System.Drawing.Point(0, 387);
			_panelBottom.Name = "_panelBottom";
			_panelBottom.Size = new System.Drawing.Size(284, 31);
			_panelBottom.TabIndex = 1;
			// 
			// _buttonOk
			// 
			_buttonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			_buttonOk.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Squared;
			_buttonOk.DialogResult = DialogResult.OK;
			_buttonOk.Image = null;
			_buttonOk.Location = new System.Drawing.Point(50, 3);
			_buttonOk.Name = "_buttonOk";
			_buttonOk.Size = new System.Drawing.Size(75, 25);
			_buttonOk.TabIndex = 0;
			_buttonOk.Text = "OK";
			_buttonOk.UseVisualStyleBackColor = true;
			_buttonOk.Click += buttonOk_Click;
			// 
			// _buttonCancel
			// 
			_buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			_buttonCancel.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Squared;
			_buttonCancel.DialogResult = DialogResult.Cancel;
			_buttonCancel.Image = null;
			_buttonCancel.Location = new System.Drawing.Point(128, 3);
			_buttonCancel.Name = "_buttonCancel";
			_buttonCancel.Size = new System.Drawing.Size(75, 25);
			_buttonCancel.TabIndex = 1;
			_buttonCancel.Text = CANCEL_BUTTON_TEXT;
			_buttonCancel.UseVisualStyleBackColor = true;
			_buttonCancel.Click += buttonCancel_Click;
			// 
			// _buttonApply
			// 
			_buttonApply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			_buttonApply.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Squared;
			_buttonApply.Image = null;
			_buttonApply.Location = new System.Drawing.Point(206, 3);
			_buttonApply.Name = "_buttonApply";
			_buttonApply.Size = new System.Drawing.Size(75, 25);
			_buttonApply.TabIndex = 2;
			_buttonApply.Text = "Apply";
			_buttonApply.UseVisualStyleBackColor = true;
			_buttonApply.Click += buttonApply_Click;
			// 
			// _baseGridSymbols
			// 
			_baseGridSymbols.AccelerateScrolling = Syncfusion.Windows.Forms.AccelerateScrollingBehavior.All;
			_baseGridSymbols.AllowDragSelectedCols = true;
			_baseGridSymbols.AllowResizeToFit = false;
			_baseGridSymbols.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.AlphaBlend;
			_baseGridSymbols.AlphaBlendSelectionColor = System.Drawing.Color.FromArgb(64, 148, 162, 178);
			baseStyle.Name = "Row Header";
			baseStyle.StyleInfo.BaseStyle = "Header";
			baseStyle.StyleInfo.CellType = "RowHeaderCell";
			baseStyle.StyleInfo.Enabled = true;
			baseStyle.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
			baseStyle2.Name = "Column Header";
			baseStyle2.StyleInfo.BaseStyle = "Header";
			baseStyle2.StyleInfo.CellType = "ColumnHeaderCell";
			baseStyle2.StyleInfo.Enabled = false;
			baseStyle2.StyleInfo.Font.Bold = false;
			baseStyle2.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Right;
			baseStyle3.Name = "Standard";
			baseStyle3.StyleInfo.CheckBoxOptions.CheckedValue = "True";
			baseStyle3.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
			baseStyle3.StyleInfo.Interior = new BrushInfo(System.Drawing.SystemColors.Window);
			baseStyle4.Name = "Header";
			baseStyle4.StyleInfo.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
			baseStyle4.StyleInfo.Borders.Left = new GridBorder(GridBorderStyle.Solid);
			baseStyle4.StyleInfo.Borders.Right = new GridBorder(GridBorderStyle.Solid);
			baseStyle4.StyleInfo.Borders.Top = new GridBorder(GridBorderStyle.Solid);
			baseStyle4.StyleInfo.Clickable = true;
			baseStyle4.StyleInfo.Font.Bold = false;
			baseStyle4.StyleInfo.Font.Facename = "Tahoma";
			baseStyle4.StyleInfo.Font.Italic = false;
			baseStyle4.StyleInfo.Font.Size = 8.25F;
			baseStyle4.StyleInfo.Font.Strikeout = false;
			baseStyle4.StyleInfo.Font.Underline = false;
			baseStyle4.StyleInfo.Interior = new BrushInfo(System.Drawing.Color.FromArgb(189, 189, 189));
			baseStyle4.StyleInfo.TextMargins.Left = 4;
			baseStyle4.StyleInfo.TextMargins.Right = 4;
			baseStyle4.StyleInfo.VerticalAlignment = GridVerticalAlignment.Middle;
			_baseGridSymbols.BaseStylesMap.AddRange(new GridBaseStyle[] { baseStyle, baseStyle2, baseStyle3, baseStyle4 });
			_baseGridSymbols.BorderColor = System.Drawing.Color.FromArgb(132, 132, 132);
			_baseGridSymbols.ControllerOptions = GridControllerOptions.ClickCells | GridControllerOptions.SelectCells;
			_baseGridSymbols.DataMember = "";
			_baseGridSymbols.DataSource = _bindingSourceSymbols;
			_baseGridSymbols.DefaultColWidth = 100;
			_baseGridSymbols.DefaultRowHeight = 18;
			_baseGridSymbols.Dock = DockStyle.Fill;
			_baseGridSymbols.DrawHeaderSeparators = true;
			_baseGridSymbols.DrawVerticalBorders = true;
			_baseGridSymbols.EnableAddNew = false;
			_baseGridSymbols.EnableEdit = false;
			_baseGridSymbols.EnableRemove = false;
			_baseGridSymbols.ExpandButtonColumnWidth = 170;
			_baseGridSymbols.ExpandButtonsOffsetFromLeftCellEdge = 5;
			_baseGridSymbols.ExpandManager = null;
			_baseGridSymbols.Font = new System.Drawing.Font("Tahoma", 8.25F);
			_baseGridSymbols.GridBoundColumns.AddRange(new GridBoundColumn[] { _nameColumn, _descriptionColumn });
			_baseGridSymbols.HierarchyLevelOffset = 0;
			_baseGridSymbols.HorizontalThumbTrack = true;
			_baseGridSymbols.HScrollBehavior = GridScrollbarMode.Disabled;
			_baseGridSymbols.ListBoxSelectionMode = SelectionMode.MultiExtended;
			_baseGridSymbols.Location = new System.Drawing.Point(0, 62);
			_baseGridSymbols.Name = "_baseGridSymbols";
			_baseGridSymbols.OffsetBetweenExpandButtonAndExpandButtonText = 0;
			_baseGridSymbols.Properties.ColHeaders = false;
			_baseGridSymbols.Properties.MarkColHeader = false;
			_baseGridSymbols.Properties.MarkRowHeader = false;
			_baseGridSymbols.Properties.PrintRowHeader = false;
			_baseGridSymbols.Properties.RowHeaders = false;
			_baseGridSymbols.ResizeColsBehavior = GridResizeCellsBehavior.None;
			_baseGridSymbols.ResizeRowsBehavior = GridResizeCellsBehavior.None;
			_baseGridSymbols.RowsManager = null;
			_baseGridSymbols.SeparateMasterRowsWithDarkBorder = false;
			_baseGridSymbols.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.GrayWhenLostFocus;
			_baseGridSymbols.Size = new System.Drawing.Size(284, 325);
			_baseGridSymbols.SortBehavior = GridSortBehavior.None;
			_baseGridSymbols.StartIndex = 1;
			_baseGridSymbols.TabIndex = 1;
			styleInfo.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
			styleInfo.Borders.Left = new GridBorder(GridBorderStyle.Solid);
			styleInfo.Borders.Right = new GridBorder(GridBorderStyle.Solid);
			styleInfo.Borders.Top = new GridBorder(GridBorderStyle.Solid);
			styleInfo.CellType = "Static";
			styleInfo.Clickable = true;
			styleInfo.Enabled = true;
			styleInfo.Font.Bold = false;
			styleInfo.Font.Facename = "Tahoma";
			styleInfo.Font.Italic = false;
			styleInfo.Font.Size = 8.25F;
			styleInfo.Font.Strikeout = false;
			styleInfo.Font.Underline = false;
			styleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
			styleInfo.MergeCell = GridMergeCellDirection.RowsInColumn;
			styleInfo.ReadOnly = true;
			styleInfo.TextColor = System.Drawing.Color.Black;
			styleInfo.TextMargins.Left = 4;
			styleInfo.TextMargins.Right = 4;
			styleInfo.VerticalAlignment = GridVerticalAlignment.Middle;
			styleInfo.WrapText = false;
			_baseGridSymbols.TableStyle = styleInfo;
			_baseGridSymbols.TextColor = System.Drawing.Color.FromArgb(56, 56, 56);
			_baseGridSymbols.VerticalThumbTrack = true;
			_baseGridSymbols.KeyDown += baseGridSymbols_KeyDown;
			_baseGridSymbols.SizeChanged += baseGridSymbols_SizeChanged;
			_baseGridSymbols.CellDoubleClick += gridCellDoubleClick;
			// 
			// _nameColumn
			// 
			_nameColumn.MappingName = "DisplayName";
			// 
			// _descriptionColumn
			// 
			_descriptionColumn.MappingName = "Description";
			// 
			// SymbolGroupForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _buttonCancel;
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(25, 13);
			Name = "SymbolGroupForm";
			ShowInTaskbar = false;
			Text = "Symbol Groups";
			ViewClientSize = new System.Drawing.Size(284, 418);
			_panelView.ResumeLayout(false);
			_tableLayoutPanelTop.ResumeLayout(false);
			_tableLayoutPanelTop.PerformLayout();
			_panelBottom.ResumeLayout(false);
			((ISupportInitialize)(_baseGridSymbols)).EndInit();
			((ISupportInitialize)(_bindingSourceSymbols)).EndInit();
			ResumeLayout(false);
		}
	}
}
