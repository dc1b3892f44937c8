using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Messaging.UI.Widgets.Properties;

namespace QUAREVIA.Messaging.UI.Widgets
{
	partial class MessageCenterForm
	{
		private System.ComponentModel.IContainer components;
		private MessageGridControl msgGrid;
		public UXTreeView leftPaneTree;
		private PictureBox pbPriority;
		private QUAREVIA.Framework.UI.Controls.TextBox.RichTextBox tbBody;
		private QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer bigSplitContainer;
		private QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer innerSplitContainer;
		private BorderedButton btnUnread;
		private BorderedButton btnDelete;
		private BorderedButton btnLiveChat;
		private BorderedButton btnActions;
		private QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip contextMenu;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem sendViaEmailToolStripMenuItem;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem archiveToolStripMenuItem;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem printToolStripMenuItem;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem deleteAllConfirmationToolStripMenuItem;
		private Panel leftIMSeparatorPanel;
		private Panel rightIMSeparatorPanel;
		private Panel panelSeparatorActions;
		private BorderedButton btnDeleteAll;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.bigSplitContainer = new QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer();
			this.leftPaneTree = new UXTreeView();
			this.innerSplitContainer = new QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer();
			this.btnUnread = new BorderedButton();
			this.btnDelete = new BorderedButton();
			this.btnLiveChat = new BorderedButton();
			this.btnActions = new BorderedButton();
			this.msgGrid = new MessageGridControl();
			this.tbBody = new QUAREVIA.Framework.UI.Controls.TextBox.RichTextBox();
			this.pbPriority = new PictureBox();
			this.contextMenu = new QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip(this.components);
			this.sendViaEmailToolStripMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this.archiveToolStripMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this.printToolStripMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this.deleteAllConfirmationToolStripMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this.rightIMSeparatorPanel = new Panel();
			this.leftIMSeparatorPanel = new Panel();
			this.btnDeleteAll = new BorderedButton();
			this.panelSeparatorActions = new Panel();
			this._panelView.SuspendLayout();
			this.bigSplitContainer.Panel1.SuspendLayout();
			this.bigSplitContainer.Panel2.SuspendLayout();
			this.bigSplitContainer.SuspendLayout();
			this.innerSplitContainer.Panel1.SuspendLayout();
			this.innerSplitContainer.Panel2.SuspendLayout();
			this.innerSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.msgGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPriority)).BeginInit();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			//
			// _panelView
			//
			this._panelView.Controls.Add(this.bigSplitContainer);
			this._panelView.Size = new Size(617, 602);
			//
			// leftPaneTree
			//
			this.leftPaneTree.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.leftPaneTree.Location = new Point(0, 0);
			this.leftPaneTree.Name = "leftPaneTree";
			this.leftPaneTree.Size = new Size(130, 244);
			this.leftPaneTree.TabIndex = 0;
			this.leftPaneTree.AfterSelect += new TreeViewEventHandler(this.leftPaneTree_AfterSelect);
			//
			// bigSplitContainer
			//
			this.bigSplitContainer.BackColor = Color.Transparent;
			this.bigSplitContainer.Dock = DockStyle.Fill;
			this.bigSplitContainer.FixedPanel = FixedPanel.Panel1;
			this.bigSplitContainer.Location = new Point(0, 0);
			this.bigSplitContainer.Name = "bigSplitContainer";
			this.bigSplitContainer.Size = new Size(617, 602);
			this.bigSplitContainer.SplitterDistance = 130;
			this.bigSplitContainer.TabIndex = 4;
			this.bigSplitContainer.SizeChanged += new System.EventHandler(this.bigSplitContainer1_SizeChanged);
			this.bigSplitContainer.Panel1MinSize = 130;
			this.bigSplitContainer.Panel1.Controls.Add(this.leftPaneTree);
			this.bigSplitContainer.Panel2MinSize = 435;
			this.bigSplitContainer.Panel2.BackColor = Color.Transparent;
			this.bigSplitContainer.Panel2.Controls.Add(this.innerSplitContainer);
			//
			// innerSplitContainer
			//
			this.innerSplitContainer.BackColor = Color.Transparent;
			this.innerSplitContainer.Dock = DockStyle.Fill;
			this.innerSplitContainer.FixedPanel = FixedPanel.Panel2;
			this.innerSplitContainer.Location = new Point(0, 0);
			this.innerSplitContainer.Name = "innerSplitContainer";
			this.innerSplitContainer.Orientation = Orientation.Horizontal;
			this.innerSplitContainer.Size = new Size(482, 602);
			this.innerSplitContainer.SplitterDistance = 484;
			this.innerSplitContainer.TabIndex = 4;
			this.innerSplitContainer.Panel1.Controls.Add(this.btnActions);
			this.innerSplitContainer.Panel1.Controls.Add(this.panelSeparatorActions);
			this.innerSplitContainer.Panel1.Controls.Add(this.rightIMSeparatorPanel);
			this.innerSplitContainer.Panel1.Controls.Add(this.btnLiveChat);
			this.innerSplitContainer.Panel1.Controls.Add(this.leftIMSeparatorPanel);
			this.innerSplitContainer.Panel1.Controls.Add(this.btnDelete);
			this.innerSplitContainer.Panel1.Controls.Add(this.btnUnread);
			this.innerSplitContainer.Panel1.Controls.Add(this.btnDeleteAll);
			this.innerSplitContainer.Panel1.Controls.Add(this.msgGrid);
			this.innerSplitContainer.Panel1MinSize = 150;
			this.innerSplitContainer.Panel2MinSize = 50;
			this.innerSplitContainer.Panel2.BackColor = Color.Transparent;
			this.innerSplitContainer.Panel2.Controls.Add(this.tbBody);
			this.innerSplitContainer.Panel2.Controls.Add(this.pbPriority);
			//
			// btnActions
			//
			this.btnActions.Image = Resources.Open;
			this.btnActions.ImageAlign = ContentAlignment.MiddleRight;
			this.btnActions.InactiveBackgroundColor = Color.Transparent;
			this.btnActions.Location = new Point(336, 3);
			this.btnActions.MouseOverBackgroundColor = Color.FromArgb(233, 233, 233);
			this.btnActions.Name = "btnActions";
			this.btnActions.NormalBackgroundColor = Color.Transparent;
			this.btnActions.Padding = new Padding(3, 6, 3, 3);
			this.btnActions.ShadowColor = Color.Transparent;
			this.btnActions.Size = new Size(65, 25);
			this.btnActions.TabIndex = 4;
			this.btnActions.Text = "Actions";
			this.btnActions.TextAlign = ContentAlignment.MiddleLeft;
			this.btnActions.TextImageRelation = TextImageRelation.TextBeforeImage;
			this.btnActions.UseVisualStyleBackColor = true;
			this.btnActions.Click += new System.EventHandler(this.btnActions_Click);
			//
			// rightIMSeparatorPanel
			//
			this.rightIMSeparatorPanel.Location = new Point(231, 9);
			this.rightIMSeparatorPanel.Size = new Size(1, 18);
			this.rightIMSeparatorPanel.BackColor = Color.FromArgb(63, 64, 65);
			this.rightIMSeparatorPanel.TabStop = false;
			//
			// btnLiveChat
			//
			this.btnLiveChat.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnLiveChat.InactiveBackgroundColor = Color.Transparent;
			this.btnLiveChat.Location = new Point(153, 3);
			this.btnLiveChat.MouseOverBackgroundColor = Color.FromArgb(233, 233, 233);
			this.btnLiveChat.Name = "btnLiveChat";
			this.btnLiveChat.NormalBackgroundColor = Color.Transparent;
			this.btnLiveChat.Padding = new Padding(3, 5, 3, 3);
			this.btnLiveChat.ShadowColor = Color.Transparent;
			this.btnLiveChat.Size = new Size(72, 25);
			this.btnLiveChat.TabIndex = 2;
			this.btnLiveChat.TextAlign = ContentAlignment.MiddleRight;
			this.btnLiveChat.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnLiveChat.UseVisualStyleBackColor = true;
			this.btnLiveChat.Click += new System.EventHandler(this.btnLiveChat_Click);
			//
			// leftIMSeparatorPanel
			//
			this.leftIMSeparatorPanel.Location = new Point(146, 9);
			this.leftIMSeparatorPanel.Size = new Size(1, 18);
			this.leftIMSeparatorPanel.BackColor = Color.FromArgb(63, 64, 65);
			this.leftIMSeparatorPanel.TabStop = false;
			//
			// btnDelete
			//
			this.btnDelete.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnDelete.InactiveBackgroundColor = Color.Transparent;
			this.btnDelete.Location = new Point(82, 3);
			this.btnDelete.MouseOverBackgroundColor = Color.FromArgb(233, 233, 233);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.NormalBackgroundColor = Color.Transparent;
			this.btnDelete.Padding = new Padding(3, 5, 3, 3);
			this.btnDelete.ShadowColor = Color.Transparent;
			this.btnDelete.Size = new Size(58, 25);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "Delete";
			this.btnDelete.TextAlign = ContentAlignment.MiddleRight;
			this.btnDelete.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			//
			// btnUnread
			//
			this.btnUnread.AutoSize = true;
			this.btnUnread.InactiveBackgroundColor = Color.Transparent;
			this.btnUnread.Location = new Point(238, 3);
			this.btnUnread.MouseOverBackgroundColor = Color.FromArgb(233, 233, 233);
			this.btnUnread.Name = "btnUnread";
			this.btnUnread.NormalBackgroundColor = Color.Transparent;
			this.btnUnread.Padding = new Padding(3, 6, 3, 3);
			this.btnUnread.ShadowColor = Color.Transparent;
			this.btnUnread.Size = new Size(95, 25);
			this.btnUnread.TabIndex = 3;
			this.btnUnread.Text = "Mark as Unread";
			this.btnUnread.UseVisualStyleBackColor = true;
			this.btnUnread.Click += new System.EventHandler(this.btnUnread_Click);
			//
			// btnDeleteAll
			//
			this.btnDeleteAll.Image = null;
			this.btnDeleteAll.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnDeleteAll.InactiveBackgroundColor = Color.Transparent;
			this.btnDeleteAll.Location = new Point(3, 3);
			this.btnDeleteAll.MouseOverBackgroundColor = Color.FromArgb(233, 233, 233);
			this.btnDeleteAll.MouseOverOrPressedBorderColor = Color.FromArgb(84, 84, 84);
			this.btnDeleteAll.Name = "btnDeleteAll";
			this.btnDeleteAll.NormalBackgroundColor = Color.Transparent;
			this.btnDeleteAll.Padding = new Padding(3, 5, 3, 3);
			this.btnDeleteAll.ShadowColor = Color.Transparent;
			this.btnDeleteAll.Size = new Size(73, 25);
			this.btnDeleteAll.TabIndex = 0;
			this.btnDeleteAll.Text = "Delete All";
			this.btnDeleteAll.TextAlign = ContentAlignment.MiddleRight;
			this.btnDeleteAll.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnDeleteAll.UseVisualStyleBackColor = true;
			this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
			//
			// panelSeparatorActions
			//
			this.panelSeparatorActions.BackColor = Color.FromArgb(63, 64, 65);
			this.panelSeparatorActions.Location = new Point(329, 9);
			this.panelSeparatorActions.Name = "panelSeparatorActions";
			this.panelSeparatorActions.Size = new Size(1, 18);
			this.panelSeparatorActions.TabStop = false;
			//
			// msgGrid
			//
			this.msgGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.msgGrid.BackgroundColor = Color.FromArgb(235, 236, 238);
			this.msgGrid.BorderStyle = BorderStyle.None;
			this.msgGrid.Location = new Point(0, 32);
			this.msgGrid.Name = "msgGrid";
			this.msgGrid.Size = new Size(482, 452);
			this.msgGrid.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.msgGrid_DataBindingComplete);
			this.msgGrid.Resize += new System.EventHandler(this.msgGrid_Resize);
			this.msgGrid.SelectionChanged += new System.EventHandler(this.msgGrid_SelectionChanged);
			this.msgGrid.RowsAdded += new DataGridViewRowsAddedEventHandler(this.msgGrid_RowCountChanged);
			this.msgGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.msgGrid_RowCountChanged);
			this.msgGrid.KeyUp += new KeyEventHandler(this.msgGrid_KeyUp);
			this.msgGrid.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.msgGrid_ColumnWidthChanged);
			this.msgGrid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.msgGrid_ColumnHeaderMouseClick);
			//
			// tbBody
			//
			this.tbBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbBody.BackColor = SystemColors.Control;
			this.tbBody.BorderStyle = BorderStyle.None;
			this.tbBody.Location = new Point(46, 6);
			this.tbBody.Name = "tbBody";
			this.tbBody.ReadOnly = true;
			this.tbBody.ScrollBars = RichTextBoxScrollBars.Vertical;
			this.tbBody.Size = new Size(436, 107);
			this.tbBody.Font = new Font(this.tbBody.Font.FontFamily, this.tbBody.Font.SizeInPoints + 1f);
			this.tbBody.TabIndex = 2;
			this.tbBody.LinkClicked += new LinkClickedEventHandler(this.tbBody_LinkClicked);
			//
			// pbPriority
			//
			this.pbPriority.ErrorImage = null;
			this.pbPriority.InitialImage = null;
			this.pbPriority.Location = new Point(7, 6);
			this.pbPriority.Name = "pbPriority";
			this.pbPriority.Size = new Size(32, 32);
			this.pbPriority.TabIndex = 1;
			this.pbPriority.TabStop = false;
			//
			// sendViaEmailToolStripMenuItem
			//
			this.sendViaEmailToolStripMenuItem.Name = "sendViaEmailToolStripMenuItem";
			this.sendViaEmailToolStripMenuItem.Text = "Send via Email";
			this.sendViaEmailToolStripMenuItem.Click += new System.EventHandler(this.sendViaEmailToolStripMenuItem_Click);
			//
			// archiveToolStripMenuItem
			//
			this.archiveToolStripMenuItem.Name = "archiveToolStripMenuItem";
			this.archiveToolStripMenuItem.Text = "Archive";
			this.archiveToolStripMenuItem.Click += new System.EventHandler(this.archiveToolStripMenuItem_Click);
			//
			// printToolStripMenuItem
			//
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.Text = "Print";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
			//
			// deleteAllConfirmationToolStripMenuItem
			//
			this.deleteAllConfirmationToolStripMenuItem.Name = "deleteAllConfirmationToolStripMenuItem";
			this.deleteAllConfirmationToolStripMenuItem.Text = "Delete All Confirmation";
			this.deleteAllConfirmationToolStripMenuItem.CheckOnClick = true;
			this.deleteAllConfirmationToolStripMenuItem.CheckedChanged += new System.EventHandler(this.deleteAllConfirmationToolStripMenuItem_CheckedChanged);
			//
			// contextMenu
			//
			this.contextMenu.Items.AddRange(new ToolStripItem[] {
				this.sendViaEmailToolStripMenuItem,
				this.archiveToolStripMenuItem,
				this.printToolStripMenuItem,
				this.deleteAllConfirmationToolStripMenuItem});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.ShowImageMargin = true;
			this.contextMenu.DropShadowEnabled = true;
			//
			// MessageCenterForm
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.MinimumSize = new Size(57, 13);
			this.Name = "MessageCenterForm";
			this.Text = "Form1";
			this.ViewClientSize = new Size(617, 602);
			this.FormClosing += new FormClosingEventHandler(this.MessageCenterForm_FormClosing);
			this.Resize += new System.EventHandler(this.MessageCenterForm_Resize);
			this.Move += new System.EventHandler(this.MessageCenterForm_Move);
			this.Shown += new System.EventHandler(this.MessageCenterForm_Shown);
			this.Controls.SetChildIndex(this._panelView, 0);
			this._panelView.ResumeLayout(false);
			this.bigSplitContainer.Panel1.ResumeLayout(false);
			this.bigSplitContainer.Panel2.ResumeLayout(false);
			this.bigSplitContainer.ResumeLayout(false);
			this.innerSplitContainer.Panel1.ResumeLayout(false);
			this.innerSplitContainer.Panel1.PerformLayout();
			this.innerSplitContainer.Panel2.ResumeLayout(false);
			this.innerSplitContainer.Panel2.PerformLayout();
			this.innerSplitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.msgGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPriority)).EndInit();
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
