using System;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.EndlessProgressBar;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.ProgressBar;

using DevExpress.XtraGrid;

using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ProgressBar = QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
using ToolStripSeparator = QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator;

namespace QUAREVIA.SymbolSearch.Client
{
    partial class SearchResultControl
    {
        #region Instance Variables

        private System.ComponentModel.IContainer components = null;
        private CustomizedGridControl symbolsGridControl;
        internal CustomizedGridView SymbolsGridView;

        #endregion Instance Variables

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this._progressBar = new ProgressBar();
            this.nResultsLabel = new System.Windows.Forms.Label();
            this.miCaption = new ContextMenuStripCaption();
            this.miCopy = new ToolStripMenuItem();
            this.miSelectAll = new ToolStripMenuItem();
            this.miSeparator1 = new ToolStripSeparator();
            this.miDisplayChart = new ToolStripMenuItem();
            this.miDisplayTS = new ToolStripMenuItem();
            this.miDisplayCSpec = new ToolStripMenuItem();
            this.miDisplaySpreadPyramid = new ToolStripMenuItem();
            this.symbolsGridControl = new CustomizedGridControl();
            this.SymbolsGridView = new CustomizedGridView();
            this.gridToolTipController = new DevExpress.Utils.ToolTipController(this.components);
            BorderedPanel searchResultsHeaderPane = new BorderedPanel();
            Label searchResultsLabel = new Label();
            ContextMenuStrip gridContextMenuStrip = new ContextMenuStrip(components);
            searchResultsHeaderPane.SuspendLayout();
            gridContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.symbolsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SymbolsGridView)).BeginInit();
            SuspendLayout();
            // 
            // searchResultsHeaderPane
            // 
            searchResultsHeaderPane.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            searchResultsHeaderPane.BorderColor = System.Drawing.Color.Gray;
            searchResultsHeaderPane.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            searchResultsHeaderPane.Controls.Add(this._progressBar);
            searchResultsHeaderPane.Controls.Add(searchResultsLabel);
            searchResultsHeaderPane.Controls.Add(this.nResultsLabel);
            searchResultsHeaderPane.Dock = System.Windows.Forms.DockStyle.Top;
            searchResultsHeaderPane.Location = new System.Drawing.Point(0, 0);
            searchResultsHeaderPane.Name = "searchResultsHeaderPane";
            searchResultsHeaderPane.Size = new System.Drawing.Size(357, 27);
            searchResultsHeaderPane.TabIndex = 7;
            // 
            // _progressBar
            // 
            this._progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._progressBar.Inertial = false;
            this._progressBar.InertialTimeOut = 250;
            this._progressBar.Interval = 150;
            this._progressBar.Location = new System.Drawing.Point(208, 5);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Perpetual = true;
            this._progressBar.Running = true;
            this._progressBar.Size = new System.Drawing.Size(143, 14);
            this._progressBar.TabIndex = 2;
            this._progressBar.TimeOut = 0;
            this._progressBar.Visible = false;
            // 
            // searchResultsLabel
            // 
            searchResultsLabel.AutoSize = true;
            searchResultsLabel.Location = new System.Drawing.Point(8, 5);
            searchResultsLabel.Name = "searchResultsLabel";
            searchResultsLabel.Size = new System.Drawing.Size(45, 13);
            searchResultsLabel.TabIndex = 0;
            searchResultsLabel.Text = "Results:";
            // 
            // nResultsLabel
            // 
            this.nResultsLabel.Location = new System.Drawing.Point(54, 5);
            this.nResultsLabel.Name = "nResultsLabel";
            this.nResultsLabel.Size = new System.Drawing.Size(88, 13);
            this.nResultsLabel.TabIndex = 1;
            this.nResultsLabel.Text = "## Results";
            // 
            // gridContextMenuStrip
            // 
            gridContextMenuStrip.DropShadowEnabled = false;
            gridContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.miCaption,
            this.miCopy,
            this.miSelectAll,
            this.miSeparator1,
            this.miDisplayChart,
            this.miDisplayTS,
            this.miDisplayCSpec,
            this.miDisplaySpreadPyramid});
            gridContextMenuStrip.Name = "gridContextMenuStrip";
            gridContextMenuStrip.Size = new System.Drawing.Size(160, 130);
            gridContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.gridContextMenuStripOpening);
            // 
            // miCaption
            // 
            this.miCaption.Name = "miCaption";
            this.miCaption.Size = new System.Drawing.Size(158, 26);
            this.miCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.miCaption.TextMargin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            // 
            // miCopy
            // 
            this.miCopy.Name = "miCopy";
            this.miCopy.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this.miCopy.ShortcutKeyDisplayString = "Ctrl+C";
            this.miCopy.Size = new System.Drawing.Size(158, 20);
            this.miCopy.Text = "Copy";
            this.miCopy.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.miCopy.Click += new System.EventHandler(this.miCopyClick);
            // 
            // miSelectAll
            // 
            this.miSelectAll.Name = "miSelectAll";
            this.miSelectAll.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this.miSelectAll.ShortcutKeyDisplayString = "Ctrl+A";
            this.miSelectAll.Size = new System.Drawing.Size(158, 20);
            this.miSelectAll.Text = "Select All";
            this.miSelectAll.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.miSelectAll.Click += new System.EventHandler(this.miSelectAllClick);
            // 
            // miSeparator1
            // 
            this.miSeparator1.Name = "miSeparator1";
            this.miSeparator1.Padding = new System.Windows.Forms.Padding(3, 0, 4, 0);
            this.miSeparator1.Size = new System.Drawing.Size(156, 1);
            // 
            // miDisplayChart
            // 
            this.miDisplayChart.Name = "miDisplayChart";
            this.miDisplayChart.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this.miDisplayChart.Size = new System.Drawing.Size(158, 20);
            this.miDisplayChart.Text = "Display Chart";
            this.miDisplayChart.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.miDisplayChart.Click += new System.EventHandler(this.miDisplayChart_Click);
            // 
            // miDisplayTS
            // 
            this.miDisplayTS.Name = "miDisplayTS";
            this.miDisplayTS.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this.miDisplayTS.Size = new System.Drawing.Size(158, 20);
            this.miDisplayTS.Text = "Display Time && Sales";
            this.miDisplayTS.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.miDisplayTS.Click += new System.EventHandler(this.miDisplayTsClick);
            // 
            // miDisplayCSpec
            // 
            this.miDisplayCSpec.Name = "miDisplayCSpec";
            this.miDisplayCSpec.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this.miDisplayCSpec.Size = new System.Drawing.Size(158, 20);
            this.miDisplayCSpec.Text = "Display CSpec";
            this.miDisplayCSpec.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.miDisplayCSpec.Click += new System.EventHandler(this.miDisplayCSpecClick);
            // 
            // miDisplaySpreadPyramid
            // 
            this.miDisplaySpreadPyramid.Name = "miDisplaySpreadPyramid";
            this.miDisplaySpreadPyramid.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
            this.miDisplaySpreadPyramid.Size = new System.Drawing.Size(158, 20);
            this.miDisplaySpreadPyramid.Text = "Display Spread Pyramid";
            this.miDisplaySpreadPyramid.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.miDisplaySpreadPyramid.Click += new System.EventHandler(this.miDisplaySpreadPyramidClick);
            // 
            // symbolsGridControl
            // 
            this.symbolsGridControl.ContextMenuStrip = gridContextMenuStrip;
            this.symbolsGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.symbolsGridControl.Location = new System.Drawing.Point(0, 27);
            this.symbolsGridControl.MainView = this.SymbolsGridView;
            this.symbolsGridControl.Name = "symbolsGridControl";
            this.symbolsGridControl.Size = new System.Drawing.Size(357, 262);
            this.symbolsGridControl.TabIndex = 8;
            this.symbolsGridControl.ToolTipController = this.gridToolTipController;
            this.symbolsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.SymbolsGridView});
            // 
            // SymbolsGridView
            // 
            this.SymbolsGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.SymbolsGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.SymbolsGridView.EmptyForegroundText = null;
            this.SymbolsGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.SymbolsGridView.GridControl = this.symbolsGridControl;
            this.SymbolsGridView.Name = "SymbolsGridView";
            this.SymbolsGridView.OptionsBehavior.AutoPopulateColumns = false;
            this.SymbolsGridView.OptionsBehavior.Editable = false;
            this.SymbolsGridView.OptionsBehavior.CopyToClipboardWithColumnHeaders = false;
            this.SymbolsGridView.OptionsCustomization.AllowFilter = false;
            this.SymbolsGridView.OptionsNavigation.UseTabKey = false;
            this.SymbolsGridView.OptionsCustomization.AllowGroup = false;
            this.SymbolsGridView.OptionsFind.AllowFindPanel = false;
            this.SymbolsGridView.OptionsLayout.LayoutVersion = "2";
            this.SymbolsGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.SymbolsGridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.SymbolsGridView.OptionsSelection.MultiSelect = true;
            this.SymbolsGridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.SymbolsGridView.OptionsView.ColumnAutoWidth = false;
            this.SymbolsGridView.OptionsView.ShowGroupPanel = false;
            this.SymbolsGridView.DoubleClick += new System.EventHandler(this.symbolsGridViewDoubleClick);
            // 
            // gridToolTipController
            // 
            this.gridToolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.gridToolTipControllerGetActiveObjectInfo);
            // 
            // SearchResultControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.symbolsGridControl);
            this.Controls.Add(searchResultsHeaderPane);
            this.Name = "SearchResultControl";
            this.Size = new System.Drawing.Size(357, 289);
            searchResultsHeaderPane.ResumeLayout(false);
            searchResultsHeaderPane.PerformLayout();
            gridContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.symbolsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SymbolsGridView)).EndInit();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Label nResultsLabel;
        private DevExpress.Utils.ToolTipController gridToolTipController;
        private ToolStripMenuItem miCopy;
        private ToolStripMenuItem miSelectAll;
        private ToolStripSeparator miSeparator1;
        private ToolStripMenuItem miDisplayChart;
        private ToolStripMenuItem miDisplayTS;
        private ToolStripMenuItem miDisplayCSpec;
        private ToolStripMenuItem miDisplaySpreadPyramid;
        private ContextMenuStripCaption miCaption;
        private ProgressBar _progressBar;

        #endregion Component Designer generated code
    }
}
