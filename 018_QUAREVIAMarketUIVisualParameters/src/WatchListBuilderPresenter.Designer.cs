namespace QUAREVIA.Market.UI.VisualParameters
{
	partial class WatchListBuilderPresenter
	{
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._watchListNamePanel = new System.Windows.Forms.TableLayoutPanel();
			this._watchListNameLabel = new System.Windows.Forms.Label();
			this._watchListNameTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextEntryFieldClearMark();
			this._filteringGroupOperatorPanel = new System.Windows.Forms.TableLayoutPanel();
			this._filteringGroupOperatorPrefixLabel = new System.Windows.Forms.Label();
			this._filteringGroupOperatorComboBox = new QUAREVIA.Framework.UI.Controls.ComboBox.ComboBox();
			this._gridControl = new QUAREVIA.Framework.UI.Controls.VerticalLayout.VerticalGridControl();
			this._filteringGroupOperatorPostfixLabel = new System.Windows.Forms.Label();
			this._plusButton = new System.Windows.Forms.Button();
			this._toolTip = new QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip(this.components);
			this._watchListNamePanel.SuspendLayout();
			this._filteringGroupOperatorPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _watchListNamePanel
			// 
			this._watchListNamePanel.AutoSize = true;
			this._watchListNamePanel.ColumnCount = 2;
			this._watchListNamePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._watchListNamePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._watchListNamePanel.Controls.Add(this._watchListNameLabel, 0, 0);
			this._watchListNamePanel.Controls.Add(this._watchListNameTextBox, 1, 0);
			this._watchListNamePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._watchListNamePanel.Location = new System.Drawing.Point(0, 0);
			this._watchListNamePanel.Name = "_watchListNamePanel";
			this._watchListNamePanel.RowCount = 1;
			this._watchListNamePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._watchListNamePanel.Size = new System.Drawing.Size(486, 27);
			this._watchListNamePanel.TabIndex = 0;
			// 
			// _watchListNameLabel
			// 
			this._watchListNameLabel.AutoSize = true;
			this._watchListNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._watchListNameLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this._watchListNameLabel.Location = new System.Drawing.Point(0, 0);
			this._watchListNameLabel.Margin = new System.Windows.Forms.Padding(0);
			this._watchListNameLabel.Name = "_watchListNameLabel";
			this._watchListNameLabel.Size = new System.Drawing.Size(97, 27);
			this._watchListNameLabel.TabIndex = 0;
			this._watchListNameLabel.Text = "<watch list name>";
			this._watchListNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _watchListNameTextBox
			// 
			this._watchListNameTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
			this._watchListNameTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
			this._watchListNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._watchListNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._watchListNameTextBox.Enabled = false;
			this._watchListNameTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
			this._watchListNameTextBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this._watchListNameTextBox.IsTabInputKey = false;
			this._watchListNameTextBox.Location = new System.Drawing.Point(100, 3);
			this._watchListNameTextBox.Name = "_watchListNameTextBox";
			this._watchListNameTextBox.Size = new System.Drawing.Size(383, 21);
			this._watchListNameTextBox.TabIndex = 1;
			this._watchListNameTextBox.TextValidator = null;
			this._watchListNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onWatchListNameTextBoxKeyDown);
			this._watchListNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.onWatchListNameTextBoxValidating);
			// 
			// _filteringGroupOperatorPanel
			// 
			this._filteringGroupOperatorPanel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
			this._filteringGroupOperatorPanel.ColumnCount = 6;
			this._filteringGroupOperatorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._filteringGroupOperatorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._filteringGroupOperatorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._filteringGroupOperatorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._filteringGroupOperatorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._filteringGroupOperatorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
			this._filteringGroupOperatorPanel.Controls.Add(this._filteringGroupOperatorPrefixLabel, 0, 0);
			this._filteringGroupOperatorPanel.Controls.Add(this._filteringGroupOperatorComboBox, 1, 0);
			this._filteringGroupOperatorPanel.Controls.Add(this._filteringGroupOperatorPostfixLabel, 2, 0);
			this._filteringGroupOperatorPanel.Controls.Add(this._plusButton, 4, 0);
			this._filteringGroupOperatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._filteringGroupOperatorPanel.Location = new System.Drawing.Point(0, 27);
			this._filteringGroupOperatorPanel.Name = "_filteringGroupOperatorPanel";
			this._filteringGroupOperatorPanel.RowCount = 1;
			this._filteringGroupOperatorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._filteringGroupOperatorPanel.Size = new System.Drawing.Size(486, 23);
			this._filteringGroupOperatorPanel.TabIndex = 1;
			this._filteringGroupOperatorPanel.TabStop = true;
			// 
			// _filteringGroupOperatorPrefixLabel
			// 
			this._filteringGroupOperatorPrefixLabel.AutoSize = true;
			this._filteringGroupOperatorPrefixLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filteringGroupOperatorPrefixLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this._filteringGroupOperatorPrefixLabel.Location = new System.Drawing.Point(0, 0);
			this._filteringGroupOperatorPrefixLabel.Margin = new System.Windows.Forms.Padding(0);
			this._filteringGroupOperatorPrefixLabel.Name = "_filteringGroupOperatorPrefixLabel";
			this._filteringGroupOperatorPrefixLabel.Size = new System.Drawing.Size(127, 23);
			this._filteringGroupOperatorPrefixLabel.TabIndex = 0;
			this._filteringGroupOperatorPrefixLabel.Text = "<group operator prefix>";
			this._filteringGroupOperatorPrefixLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _filteringGroupOperatorComboBox
			// 
			this._filteringGroupOperatorComboBox.AutoBullet = true;
			this._filteringGroupOperatorComboBox.AutoDropDownWidth = false;
			this._filteringGroupOperatorComboBox.ClearMarkVisible = false;
			this._filteringGroupOperatorComboBox.Dock = System.Windows.Forms.DockStyle.Top;
			this._filteringGroupOperatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._filteringGroupOperatorComboBox.DropDownWidth = 50;
			this._filteringGroupOperatorComboBox.Enabled = false;
			this._filteringGroupOperatorComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._filteringGroupOperatorComboBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this._filteringGroupOperatorComboBox.FormattingEnabled = true;
			this._filteringGroupOperatorComboBox.InactiveBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(222, 222, 222), System.Drawing.Color.FromArgb(212, 212, 212));
			this._filteringGroupOperatorComboBox.InactiveThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(173, 173, 173), System.Drawing.Color.FromArgb(163, 163, 163));
			this._filteringGroupOperatorComboBox.InitialText = null;
			this._filteringGroupOperatorComboBox.IsMarkerColumnVisible = true;
			this._filteringGroupOperatorComboBox.Location = new System.Drawing.Point(127, 0);
			this._filteringGroupOperatorComboBox.Margin = new System.Windows.Forms.Padding(0);
			this._filteringGroupOperatorComboBox.MinimumSize = new System.Drawing.Size(11, 0);
			this._filteringGroupOperatorComboBox.MouseOverBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(247, 247, 247), System.Drawing.Color.FromArgb(237, 237, 237));
			this._filteringGroupOperatorComboBox.MouseOverThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(199, 199, 199), System.Drawing.Color.FromArgb(189, 189, 189));
			this._filteringGroupOperatorComboBox.Name = "_filteringGroupOperatorComboBox";
			this._filteringGroupOperatorComboBox.NextFocus = this._gridControl;
			this._filteringGroupOperatorComboBox.NormalBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(222, 222, 222), System.Drawing.Color.FromArgb(212, 212, 212));
			this._filteringGroupOperatorComboBox.NormalThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(173, 173, 173), System.Drawing.Color.FromArgb(163, 163, 163));
			this._filteringGroupOperatorComboBox.Padding = new System.Windows.Forms.Padding(0);
			this._filteringGroupOperatorComboBox.PressedBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(196, 196, 196), System.Drawing.Color.FromArgb(186, 186, 186));
			this._filteringGroupOperatorComboBox.PressedThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(148, 148, 148), System.Drawing.Color.FromArgb(138, 138, 138));
			this._filteringGroupOperatorComboBox.Size = new System.Drawing.Size(11, 16);
			this._filteringGroupOperatorComboBox.TabIndex = 1;
			this._filteringGroupOperatorComboBox.SelectionChangeCommitted += new System.EventHandler(this.onFilteringGroupOperatorComboBoxSelectionChangeCommitted);
			// 
			// _gridControl
			// 
			this._gridControl.AutoCompacting = false;
			this._gridControl.ButtonMouseOverPressedToggledBackColor = System.Drawing.Color.FromArgb(207, 103, 0);
			this._gridControl.ButtonPressedToggleBackColor = System.Drawing.Color.FromArgb(242, 121, 0);
			this._gridControl.DisplayHeader = false;
			this._gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._gridControl.Location = new System.Drawing.Point(0, 50);
			this._gridControl.Name = "_gridControl";
			this._gridControl.Size = new System.Drawing.Size(486, 391);
			this._gridControl.TabIndex = 2;
			// 
			// _filteringGroupOperatorPostfixLabel
			// 
			this._filteringGroupOperatorPostfixLabel.AutoSize = true;
			this._filteringGroupOperatorPostfixLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filteringGroupOperatorPostfixLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this._filteringGroupOperatorPostfixLabel.Location = new System.Drawing.Point(138, 0);
			this._filteringGroupOperatorPostfixLabel.Margin = new System.Windows.Forms.Padding(0);
			this._filteringGroupOperatorPostfixLabel.Name = "_filteringGroupOperatorPostfixLabel";
			this._filteringGroupOperatorPostfixLabel.Size = new System.Drawing.Size(132, 23);
			this._filteringGroupOperatorPostfixLabel.TabIndex = 2;
			this._filteringGroupOperatorPostfixLabel.Text = "<group operator postfix>";
			this._filteringGroupOperatorPostfixLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _plusButton
			// 
			this._plusButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._plusButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._plusButton.FlatAppearance.BorderSize = 0;
			this._plusButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._plusButton.Location = new System.Drawing.Point(447, 3);
			this._plusButton.Name = "_plusButton";
			this._plusButton.Size = new System.Drawing.Size(21, 17);
			this._plusButton.TabIndex = 3;
			this._plusButton.UseVisualStyleBackColor = false;
			this._plusButton.Click += new System.EventHandler(this.onPlusButtonClick);
			// 
			// _toolTip
			// 
			this._toolTip.MaxWidth = int.MaxValue;
			this._toolTip.Padding = new System.Windows.Forms.Padding(2);
			// 
			// WatchListBuilderPresenter
			// 
			this.BackColor = System.Drawing.Color.DarkGray;
			this.Controls.Add(this._gridControl);
			this.Controls.Add(this._filteringGroupOperatorPanel);
			this.Controls.Add(this._watchListNamePanel);
			this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.Name = "WatchListBuilderPresenter";
			this.Size = new System.Drawing.Size(486, 441);
			this._watchListNamePanel.ResumeLayout(false);
			this._watchListNamePanel.PerformLayout();
			this._filteringGroupOperatorPanel.ResumeLayout(false);
			this._filteringGroupOperatorPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _watchListNamePanel;
		private System.Windows.Forms.Label _watchListNameLabel;
		private QUAREVIA.Framework.UI.Controls.TextBox.TextEntryFieldClearMark _watchListNameTextBox;
		private QUAREVIA.Framework.UI.Controls.VerticalLayout.VerticalGridControl _gridControl;
		private System.Windows.Forms.TableLayoutPanel _filteringGroupOperatorPanel;
		private System.Windows.Forms.Label _filteringGroupOperatorPrefixLabel;
		private System.Windows.Forms.Label _filteringGroupOperatorPostfixLabel;
		private System.Windows.Forms.Button _plusButton;
		private QUAREVIA.Framework.UI.Controls.ComboBox.ComboBox _filteringGroupOperatorComboBox;
		private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip _toolTip;
	}
}
