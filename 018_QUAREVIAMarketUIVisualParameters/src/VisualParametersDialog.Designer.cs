namespace QUAREVIA.Market.UI.VisualParameters
{
    partial class VisualParametersDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _buttonsPanel;
        private QUAREVIA.Framework.UI.Controls.Button.Button _pasteButton;
        private QUAREVIA.Framework.UI.Controls.Button.Button _closeButton;
        private System.Windows.Forms.TableLayoutPanel _headerPanel;
        private QUAREVIA.Framework.UI.Controls.Agneta.AgnetaButton _agnetaButton;
        private System.Windows.Forms.Label _contextNameLabel;
        private System.Windows.Forms.Panel _gridPanel;
        private QUAREVIA.Framework.UI.Controls.Separator.Separator _bottomSeparator;
        private QUAREVIA.Framework.UI.Controls.Button.Button _copyButton;
        private QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip _fontSizeMenu;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _headerFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator _separatorFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _extraSmallFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _smallFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _mediumFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _largeFontMenuItem;
        private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip _dialogToolTip;
        private System.Windows.Forms.Label _noneContextLabel;
        private QUAREVIA.Framework.UI.Controls.Button.Button _redoButton;
        private QUAREVIA.Framework.UI.Controls.Button.Button _undoButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseVisualParametersPresenter();
                if (components != null)
                {
                    components.Dispose();
                }

                _rollbackArchive.Changed -= OnRollbackArchiveChanged;
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._buttonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this._closeButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._copyButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._undoButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._redoButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._pasteButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._headerPanel = new System.Windows.Forms.TableLayoutPanel();
            this._agnetaButton = new QUAREVIA.Framework.UI.Controls.Agneta.AgnetaButton();
            this._contextNameLabel = new System.Windows.Forms.Label();
            this._gridPanel = new System.Windows.Forms.Panel();
            this._noneContextLabel = new System.Windows.Forms.Label();
            this._bottomSeparator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
            this._fontSizeMenu = new QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip(this.components);
            this._headerFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._separatorFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator();
            this._extraSmallFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._smallFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._mediumFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._largeFontMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            this._dialogToolTip = new QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip(this.components);
            this._buttonsPanel.SuspendLayout();
            this._headerPanel.SuspendLayout();
            this._gridPanel.SuspendLayout();
            this._fontSizeMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.AutoSize = true;
            this._buttonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonsPanel.ColumnCount = 7;
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonsPanel.Controls.Add(this._closeButton, 5, 0);
            this._buttonsPanel.Controls.Add(this._copyButton, 0, 0);
            this._buttonsPanel.Controls.Add(this._pasteButton, 1, 0);
            this._buttonsPanel.Controls.Add(this._undoButton, 2, 0);
            this._buttonsPanel.Controls.Add(this._redoButton, 3, 0);
            this._buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonsPanel.Location = new System.Drawing.Point(0, 111);
            this._buttonsPanel.Margin = new System.Windows.Forms.Padding(4);
            this._buttonsPanel.Name = "_buttonsPanel";
            this._buttonsPanel.Padding = new System.Windows.Forms.Padding(4, 2, 4, 4);
            this._buttonsPanel.RowCount = 1;
            this._buttonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._buttonsPanel.Size = new System.Drawing.Size(269, 29);
            this._buttonsPanel.TabIndex = 0;
            // 
            // _closeButton
            // 
            this._closeButton.AutoSize = true;
            this._closeButton.AutoWidth = true;
            this._closeButton.Image = null;
            this._closeButton.Location = new System.Drawing.Point(212, 2);
            this._closeButton.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
            this._closeButton.ShowDefaultCues = false;
            this._closeButton.Size = new System.Drawing.Size(51, 23);
            this._closeButton.TabIndex = 2;
            this._closeButton.Text = "Close";
            this._closeButton.Toggle2 = false;
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this.closeButtonClick);
            // 
            // _copyButton
            // 
            this._copyButton.AutoHeight = false;
            this._copyButton.Image = null;
            this._copyButton.Location = new System.Drawing.Point(4, 2);
            this._copyButton.Margin = new System.Windows.Forms.Padding(0);
            this._copyButton.Name = "_copyButton";
            this._copyButton.Padding = new System.Windows.Forms.Padding(0);
            this._copyButton.ShowDefaultCues = false;
            this._copyButton.Size = new System.Drawing.Size(23, 23);
            this._copyButton.TabIndex = 0;
            this._copyButton.Toggle2 = false;
            this._copyButton.UseVisualStyleBackColor = true;
            this._copyButton.Click += new System.EventHandler(this.copyButtonClick);
            // 
            // _undoButton
            // 
            this._undoButton.AutoHeight = false;
            this._undoButton.Image = null;
            this._undoButton.Location = new System.Drawing.Point(58, 2);
            this._undoButton.Margin = new System.Windows.Forms.Padding(0);
            this._undoButton.Name = "_undoButton";
            this._undoButton.Padding = new System.Windows.Forms.Padding(0);
            this._undoButton.ShowDefaultCues = false;
            this._undoButton.Size = new System.Drawing.Size(23, 23);
            this._undoButton.TabIndex = 4;
            this._undoButton.Toggle2 = false;
            this._undoButton.UseVisualStyleBackColor = true;
            this._undoButton.Click += new System.EventHandler(this.undoButtonClick);
            // 
            // _redoButton
            // 
            this._redoButton.AutoHeight = false;
            this._redoButton.Image = null;
            this._redoButton.Location = new System.Drawing.Point(81, 2);
            this._redoButton.Margin = new System.Windows.Forms.Padding(0);
            this._redoButton.Name = "_redoButton";
            this._redoButton.Padding = new System.Windows.Forms.Padding(0);
            this._redoButton.ShowDefaultCues = false;
            this._redoButton.Size = new System.Drawing.Size(23, 23);
            this._redoButton.TabIndex = 3;
            this._redoButton.Toggle2 = false;
            this._redoButton.UseVisualStyleBackColor = true;
            this._redoButton.Click += new System.EventHandler(this.redoButtonClick);
            // 
            // _pasteButton
            // 
            this._pasteButton.AutoHeight = false;
            this._pasteButton.Image = null;
            this._pasteButton.Location = new System.Drawing.Point(27, 2);
            this._pasteButton.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this._pasteButton.Name = "_pasteButton";
            this._pasteButton.Padding = new System.Windows.Forms.Padding(0);
            this._pasteButton.ShowDefaultCues = false;
            this._pasteButton.Size = new System.Drawing.Size(23, 23);
            this._pasteButton.TabIndex = 1;
            this._pasteButton.Toggle2 = false;
            this._pasteButton.UseVisualStyleBackColor = true;
            this._pasteButton.Click += new System.EventHandler(this.pasteButtonClick);
            // 
            // _headerPanel
            // 
            this._headerPanel.AutoSize = true;
            this._headerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._headerPanel.ColumnCount = 2;
            this._headerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this._headerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._headerPanel.Controls.Add(this._agnetaButton, 0, 0);
            this._headerPanel.Controls.Add(this._contextNameLabel, 1, 0);
            this._headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._headerPanel.Location = new System.Drawing.Point(0, 0);
            this._headerPanel.Margin = new System.Windows.Forms.Padding(4);
            this._headerPanel.Name = "_headerPanel";
            this._headerPanel.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._headerPanel.RowCount = 1;
            this._headerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._headerPanel.Size = new System.Drawing.Size(269, 24);
            this._headerPanel.TabIndex = 1;
            // 
            // _agnetaButton
            // 
            this._agnetaButton.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._agnetaButton.Location = new System.Drawing.Point(2, 3);
            this._agnetaButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._agnetaButton.Name = "_agnetaButton";
            this._agnetaButton.Padding = new System.Windows.Forms.Padding(0);
            this._agnetaButton.ShowDefaultCues = false;
            this._agnetaButton.Size = new System.Drawing.Size(16, 18);
            this._agnetaButton.TabIndex = 0;
            this._agnetaButton.Toggle2 = false;
            this._agnetaButton.UseVisualStyleBackColor = true;
            // 
            // _contextNameLabel
            // 
            this._contextNameLabel.AutoEllipsis = true;
            this._contextNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contextNameLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this._contextNameLabel.Location = new System.Drawing.Point(18, 0);
            this._contextNameLabel.Margin = new System.Windows.Forms.Padding(0);
            this._contextNameLabel.Name = "_contextNameLabel";
            this._contextNameLabel.Size = new System.Drawing.Size(249, 24);
            this._contextNameLabel.TabIndex = 1;
            this._contextNameLabel.Text = "Context name 1111111111111111111111111111";
            this._contextNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._contextNameLabel.UseCompatibleTextRendering = true;
            // 
            // _gridPanel
            // 
            this._gridPanel.AutoSize = true;
            this._gridPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._gridPanel.Controls.Add(this._noneContextLabel);
            this._gridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridPanel.Location = new System.Drawing.Point(0, 24);
            this._gridPanel.Margin = new System.Windows.Forms.Padding(4);
            this._gridPanel.Name = "_gridPanel";
            this._gridPanel.Size = new System.Drawing.Size(269, 87);
            this._gridPanel.TabIndex = 2;
            // 
            // _noneContextLabel
            // 
            this._noneContextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._noneContextLabel.Location = new System.Drawing.Point(0, 0);
            this._noneContextLabel.Name = "_noneContextLabel";
            this._noneContextLabel.Size = new System.Drawing.Size(269, 87);
            this._noneContextLabel.TabIndex = 0;
            this._noneContextLabel.Text = "Please select column or row to edit it's parameters";
            this._noneContextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._noneContextLabel.UseCompatibleTextRendering = false;
            // 
            // _bottomSeparator
            // 
            this._bottomSeparator.BackColor = System.Drawing.Color.Black;
            this._bottomSeparator.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._bottomSeparator.Location = new System.Drawing.Point(0, 110);
            this._bottomSeparator.Name = "_bottomSeparator";
            this._bottomSeparator.Size = new System.Drawing.Size(269, 1);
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
            this._fontSizeMenu.Name = "contextMenuStrip1";
            this._fontSizeMenu.Size = new System.Drawing.Size(102, 94);
            this._fontSizeMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.fontMenuItemClicked);
            // 
            // _headerFontMenuItem
            // 
            this._headerFontMenuItem.Enabled = false;
            this._headerFontMenuItem.Name = "_headerFontMenuItem";
            this._headerFontMenuItem.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this._headerFontMenuItem.Size = new System.Drawing.Size(100, 18);
            this._headerFontMenuItem.Text = "Font size:";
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
            this._dialogToolTip.MaxWidth = int.MaxValue;
            this._dialogToolTip.Padding = new System.Windows.Forms.Padding(2);
            this._dialogToolTip.PopUpDelay = int.MaxValue;
            this._dialogToolTip.ShowAlways = true;
            // 
            // VisualParametersDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(269, 140);
            this.ContextMenuStrip = this._fontSizeMenu;
            this.Controls.Add(this._bottomSeparator);
            this.Controls.Add(this._gridPanel);
            this.Controls.Add(this._headerPanel);
            this.Controls.Add(this._buttonsPanel);
            this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(0, 140);
            this.Name = "VisualParametersDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Visual Parameters";
            this._buttonsPanel.ResumeLayout(false);
            this._buttonsPanel.PerformLayout();
            this._headerPanel.ResumeLayout(false);
            this._gridPanel.ResumeLayout(false);
            this._fontSizeMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
