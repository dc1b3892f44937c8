namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
    partial class ColumnManagerDialog
    {
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._buttonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this._addButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._addAllButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._closeButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._bottomSeparator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
            this._fontSizeMenu = new QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip(this.components);
            this._headerFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._separatorFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator();
            this._extraSmallFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._smallFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._mediumFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._largeFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._dialogToolTip = new QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip(this.components);
            this._contextNameLabel = new System.Windows.Forms.Label();
            this._layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._columnSourceManagerPanel = new ColumnSourceManagerPanel();
            this._columnSelectorPanel = new ColumnSelectorPanel();
            this._buttonsPanel.SuspendLayout();
            this._layoutPanel.SuspendLayout();
            this._fontSizeMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.AutoSize = true;
            this._buttonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonsPanel.ColumnCount = 4;
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.Controls.Add(this._addButton, 2, 0);
            this._buttonsPanel.Controls.Add(this._addAllButton, 1, 0);
            this._buttonsPanel.Controls.Add(this._closeButton, 3, 0);
            this._buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonsPanel.Location = new System.Drawing.Point(0, 378);
            this._buttonsPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonsPanel.Name = "_buttonsPanel";
            this._buttonsPanel.RowCount = 1;
            this._buttonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._buttonsPanel.Size = new System.Drawing.Size(444, 27);
            this._buttonsPanel.TabIndex = 0;
            // 
            // _addButton
            // 
            this._addButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addButton.Image = null;
            this._addButton.Location = new System.Drawing.Point(338, 2);
            this._addButton.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this._addButton.Name = "_addButton";
            this._addButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
            this._addButton.ShowDefaultCues = false;
            this._addButton.Size = new System.Drawing.Size(51, 23);
            this._addButton.TabIndex = 3;
            this._addButton.Text = "Add";
            this._addButton.Toggle2 = false;
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this.onAddButtonClick);
            // 
            // _addAllButton
            // 
            this._addAllButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addAllButton.Image = null;
            this._addAllButton.Location = new System.Drawing.Point(285, 2);
            this._addAllButton.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this._addAllButton.Name = "_addAllButton";
            this._addAllButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
            this._addAllButton.ShowDefaultCues = false;
            this._addAllButton.Size = new System.Drawing.Size(51, 23);
            this._addAllButton.TabIndex = 2;
            this._addAllButton.Text = "Add All";
            this._addAllButton.Toggle2 = false;
            this._addAllButton.UseVisualStyleBackColor = true;
            this._addAllButton.Click += new System.EventHandler(this.onAddAllButtonClick);
            // 
            // _closeButton
            // 
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._closeButton.Image = null;
            this._closeButton.Location = new System.Drawing.Point(391, 2);
            this._closeButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
            this._closeButton.ShowDefaultCues = false;
            this._closeButton.Size = new System.Drawing.Size(51, 23);
            this._closeButton.TabIndex = 4;
            this._closeButton.Text = "Close";
            this._closeButton.Toggle2 = false;
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this.onCloseButtonClick);
            // 
            // _bottomSeparator
            // 
            this._bottomSeparator.BackColor = System.Drawing.Color.Black;
            this._bottomSeparator.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._bottomSeparator.Location = new System.Drawing.Point(0, 377);
            this._bottomSeparator.Name = "_bottomSeparator";
            this._bottomSeparator.Size = new System.Drawing.Size(444, 1);
            this._bottomSeparator.TabIndex = 3;
            // 
            // _fontSizeMenu
            // 
            this._fontSizeMenu.DropShadowEnabled = false;
            this._fontSizeMenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._fontSizeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._headerFontMenuItem,
            this._separatorFontMenuItem,
            this._extraSmallFontMenuItem,
            this._smallFontMenuItem,
            this._mediumFontMenuItem,
            this._largeFontMenuItem});
            this._fontSizeMenu.Name = "_fontSizeMenu";
            this._fontSizeMenu.Size = new System.Drawing.Size(102, 94);
            this._fontSizeMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.onFontMenuItemClicked);
            // 
            // _headerFontMenuItem
            // 
            this._headerFontMenuItem.Enabled = false;
            this._headerFontMenuItem.Name = "_headerFontMenuItem";
            this._headerFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this._headerFontMenuItem.Size = new System.Drawing.Size(100, 18);
            this._headerFontMenuItem.Text = "Font Size";
            this._headerFontMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._headerFontMenuItem.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            // 
            // _separatorFontMenuItem
            // 
            this._separatorFontMenuItem.Name = "_separatorFontMenuItem";
            this._separatorFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 0, 4, 0);
            this._separatorFontMenuItem.Size = new System.Drawing.Size(98, 1);
            // 
            // _extraSmallFontMenuItem
            // 
            this._extraSmallFontMenuItem.Name = "_extraSmallFontMenuItem";
            this._extraSmallFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this._extraSmallFontMenuItem.Size = new System.Drawing.Size(100, 18);
            this._extraSmallFontMenuItem.Tag = "11";
            this._extraSmallFontMenuItem.Text = "Extra small";
            this._extraSmallFontMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._extraSmallFontMenuItem.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            // 
            // _smallFontMenuItem
            // 
            this._smallFontMenuItem.Name = "_smallFontMenuItem";
            this._smallFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this._smallFontMenuItem.Size = new System.Drawing.Size(100, 18);
            this._smallFontMenuItem.Tag = "12";
            this._smallFontMenuItem.Text = "Small";
            this._smallFontMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._smallFontMenuItem.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            // 
            // _mediumFontMenuItem
            // 
            this._mediumFontMenuItem.Name = "_mediumFontMenuItem";
            this._mediumFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this._mediumFontMenuItem.Size = new System.Drawing.Size(100, 18);
            this._mediumFontMenuItem.Tag = "13";
            this._mediumFontMenuItem.Text = "Medium";
            this._mediumFontMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._mediumFontMenuItem.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            // 
            // _largeFontMenuItem
            // 
            this._largeFontMenuItem.Name = "_largeFontMenuItem";
            this._largeFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this._largeFontMenuItem.Size = new System.Drawing.Size(100, 18);
            this._largeFontMenuItem.Tag = "14";
            this._largeFontMenuItem.Text = "Large";
            this._largeFontMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._largeFontMenuItem.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            // 
            // _dialogToolTip
            // 
            this._dialogToolTip.InitialDelay = 1000;
            this._dialogToolTip.MaxWidth = 2147483647;
            this._dialogToolTip.Padding = new System.Windows.Forms.Padding(2);
            this._dialogToolTip.PopUpDelay = 2147483647;
            this._dialogToolTip.ShowAlways = true;
            // 
            // _contextNameLabel
            // 
            this._contextNameLabel.AutoEllipsis = true;
            this._contextNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._contextNameLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this._contextNameLabel.Location = new System.Drawing.Point(0, 0);
            this._contextNameLabel.Margin = new System.Windows.Forms.Padding(0);
            this._contextNameLabel.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this._contextNameLabel.Name = "_contextNameLabel";
            this._contextNameLabel.Size = new System.Drawing.Size(444, 20);
            this._contextNameLabel.TabIndex = 0;
            this._contextNameLabel.Text = "Select window to add columns to ...";
            this._contextNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._contextNameLabel.UseCompatibleTextRendering = true;
            // 
            // _layoutPanel
            // 
            this._layoutPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this._layoutPanel.ColumnCount = 2;
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 188F));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._layoutPanel.Controls.Add(this._columnSourceManagerPanel, 0, 0);
            this._layoutPanel.Controls.Add(this._columnSelectorPanel, 1, 0);
            this._layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._layoutPanel.Location = new System.Drawing.Point(0, 20);
            this._layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._layoutPanel.Name = "_layoutPanel";
            this._layoutPanel.RowCount = 1;
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._layoutPanel.Size = new System.Drawing.Size(444, 357);
            this._layoutPanel.TabIndex = 0;
            // 
            // _columnSourceManagerPanel
            // 
            this._columnSourceManagerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._columnSourceManagerPanel.Location = new System.Drawing.Point(0, 0);
            this._columnSourceManagerPanel.Margin = new System.Windows.Forms.Padding(0);
            this._columnSourceManagerPanel.Name = "_columnSourceManagerPanel";
            this._columnSourceManagerPanel.Size = new System.Drawing.Size(188, 357);
            this._columnSourceManagerPanel.TabIndex = 0;
            // 
            // _columnSelectorPanel
            // 
            this._columnSelectorPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this._columnSelectorPanel.ButtonStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Trading;
            this._columnSelectorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._columnSelectorPanel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this._columnSelectorPanel.Location = new System.Drawing.Point(190, 2);
            this._columnSelectorPanel.Margin = new System.Windows.Forms.Padding(2);
            this._columnSelectorPanel.Name = "_columnSelectorPanel";
            this._columnSelectorPanel.Size = new System.Drawing.Size(252, 353);
            this._columnSelectorPanel.TabIndex = 1;
            // 
            // ColumnManagerDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(444, 405);
            this.ContextMenuStrip = this._fontSizeMenu;
            this.Controls.Add(this._layoutPanel);
            this.Controls.Add(this._contextNameLabel);
            this.Controls.Add(this._bottomSeparator);
            this.Controls.Add(this._buttonsPanel);
            this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnManagerDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Column Picker";
            this._buttonsPanel.ResumeLayout(false);
            this._layoutPanel.ResumeLayout(false);
            this._fontSizeMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _buttonsPanel;
        private QUAREVIA.Framework.UI.Controls.Button.Button _addAllButton;
        private QUAREVIA.Framework.UI.Controls.Separator.Separator _bottomSeparator;
        private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip _dialogToolTip;
        private QUAREVIA.Framework.UI.Controls.Button.Button _addButton;
        private System.Windows.Forms.Label _contextNameLabel;
        private System.Windows.Forms.TableLayoutPanel _layoutPanel;
        private ColumnSourceManagerPanel _columnSourceManagerPanel;
        private ColumnSelectorPanel _columnSelectorPanel;
        private QUAREVIA.Framework.UI.Controls.Button.Button _closeButton;
        private QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip _fontSizeMenu;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _headerFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator _separatorFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _extraSmallFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _smallFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _mediumFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _largeFontMenuItem;
    }
}
