using QUAREVIA.Framework.UI.Controls.InformationBar;
using QUAREVIA.Framework.UI.Controls.Splitter;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
using QUAREVIA.Monitor.UI.PortfolioMonitor.InformationBox;
using QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor
{
    partial class PortfolioMonitorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.GridControl _gridControl;
        private QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList.WatchListControl _watchListControl;
        private QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer _splitContainer;
        private QUAREVIA.Framework.UI.Controls.InformationBar.InformationBar _informationBar;
        private QUAREVIA.Monitor.UI.PortfolioMonitor.InformationBox.InformationBox _informationBox;
        private QUAREVIA.Framework.UI.Controls.InformationBar.InformationBar _addChartStudyInfoBar;
        private System.Windows.Forms.TableLayoutPanel _infoBoxesLayoutPanel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _gridControl.CommandExecutionRequested -= this.onGridControlCommandExecutionRequested;
                _gridControl.LayoutModified -= this.onGridControlLayoutModified;
                _gridControl.CellsVisibilityChanged -= this.onGridControlCellVisibilityChanged;
                _gridControl.View.SelectedContextChanged -= this.onGridControlViewSelectedContextChanged;
                _watchListControl.SizeChanged -= this.onWatchListSizeChanged;
                _watchListControl.WatchListDialogRequested -= this.onWatchListControlDialogRequested;
                _splitContainer.SplitterCollapsed -= this.onSplitContainerSplitterCollapsed;
                _addChartStudyInfoBar.LinkClicked -= this.onChartStudyInfoBarLinkClicked;
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._gridControl = new GridControl();
            this._watchListControl = new WatchListControl();
            this._splitContainer = new QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer();
            this._informationBox = new QUAREVIA.Monitor.UI.PortfolioMonitor.InformationBox.InformationBox();
            this._infoBoxesLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._addChartStudyInfoBar = new InformationBar();
            this._infoBoxesLayoutPanel.SuspendLayout();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gridControl
            // 
            this._gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridControl.Location = new System.Drawing.Point(0, 0);
            this._gridControl.Name = "_gridControl";
            this._gridControl.Size = new System.Drawing.Size(420, 235);
            this._gridControl.TabIndex = 3;
            // 
            // _informationBox
            // 
            this._informationBox.Dock = System.Windows.Forms.DockStyle.None;
            this._informationBox.Name = "_informationBox";
            this._informationBox.Size = new System.Drawing.Size(200, 73);
            this._informationBox.Location = new System.Drawing.Point(0, 0);
            this._informationBox.TabStop = false;
            this._informationBox.Visible = false;
            this._informationBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._informationBox.Margin = new System.Windows.Forms.Padding(0);
            // 
            // _addChartStudyInfoBar
            // 
            this._addChartStudyInfoBar.Dock = System.Windows.Forms.DockStyle.None;
            this._addChartStudyInfoBar.Name = "_addChartStudyInfoBar";
            this._addChartStudyInfoBar.Size = new System.Drawing.Size(200, 80);
            this._addChartStudyInfoBar.Location = new System.Drawing.Point(0, 0);
            this._addChartStudyInfoBar.TabStop = false;
            this._addChartStudyInfoBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._addChartStudyInfoBar.Margin = new System.Windows.Forms.Padding(0);
            this._addChartStudyInfoBar.FadingTimeInterval = 10000; // infobar will be automatically closed in 10s after it was displayed
            this._addChartStudyInfoBar.LinkClicked += this.onChartStudyInfoBarLinkClicked;
            // 
            // _watchListControl
            // 
            this._watchListControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this._watchListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._watchListControl.Location = new System.Drawing.Point(0, 0);
            this._watchListControl.MinimumSize = new System.Drawing.Size(206, 127);
            this._watchListControl.Name = "_watchListControl";
            this._watchListControl.Size = new System.Drawing.Size(225, 235);
            this._watchListControl.TabIndex = 4;
            // 
            // _splitContainer
            // 
            this._splitContainer.ProcessSplitterCollapsedAsync = false;
            this._splitContainer.ToShowCollapsedSplitter = false;
            this._splitContainer.BackColor = System.Drawing.Color.Transparent;
            this._splitContainer.Collapsed = false;
            this._splitContainer.Collapsable = QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer.CollapseMode.Both;
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this._splitContainer.Panel1.Controls.Add(this._watchListControl);
            this._splitContainer.Panel1.TabIndex = 2;
            this._splitContainer.Size = new System.Drawing.Size(650, 235);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._infoBoxesLayoutPanel);
            this._splitContainer.Panel2.Controls.Add(this._gridControl);
            this._splitContainer.Panel2MinSize = 150;
            this._splitContainer.Panel2.TabIndex = 1;
            this._splitContainer.SplitterDistance = 220;
            this._splitContainer.SplitterWidth = 5;
            this._splitContainer.TabStop = false;
            // 
            // _informationBar
            // 
            this._informationBar = new InformationBar();
            this._informationBar.Location = new System.Drawing.Point(0, 0);
            this._informationBar.Size = new System.Drawing.Size(650, 17);
            this._informationBar.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._informationBar.MessageQueueing = false;
            this._informationBar.TabStop = false;
            //
            // _infoBoxesLayoutPanel
            //
            this._infoBoxesLayoutPanel.AutoSize = true;
            this._infoBoxesLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._infoBoxesLayoutPanel.ColumnCount = 1;
            this._infoBoxesLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._infoBoxesLayoutPanel.RowCount = 2;
            this._infoBoxesLayoutPanel.Dock = System.Windows.Forms.DockStyle.None;
            this._infoBoxesLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._infoBoxesLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this._infoBoxesLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this._infoBoxesLayoutPanel.Location = new System.Drawing.Point(225, 0);
            this._infoBoxesLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._infoBoxesLayoutPanel.Name = "_infoBoxesLayoutPanel";
            this._infoBoxesLayoutPanel.TabStop = false;
            this._infoBoxesLayoutPanel.TabIndex = 0;
            this._infoBoxesLayoutPanel.Controls.Add(this._addChartStudyInfoBar, 0, 0);
            this._infoBoxesLayoutPanel.Controls.Add(this._informationBox, 0, 1);
            //
            // PortfolioMonitorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._informationBar);
            this.Controls.Add(this._splitContainer);
            this.Name = "PortfolioMonitorControl";
            this.Size = new System.Drawing.Size(650, 215);
            this._infoBoxesLayoutPanel.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
