namespace QUAREVIA.SymbolSearch.Client
{
    partial class SymbolBrowserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.LinkLabel clearFilterLabel;
        private QUAREVIA.Framework.UI.Controls.SliderTree.SliderTreeView categoriesTree;
        private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox displayAllCheckBox;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.clearFilterLabel = new System.Windows.Forms.LinkLabel();
            this.displayAllCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
            this.categoriesTree = new QUAREVIA.Framework.UI.Controls.SliderTree.SliderTreeView();
            QUAREVIA.Framework.UI.Controls.BorderedPanel symbolBrowserHeaderPane = new QUAREVIA.Framework.UI.Controls.BorderedPanel();
            System.Windows.Forms.Label symbolBrowserLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Panel bottomPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel bottomLinePanel = new System.Windows.Forms.Panel();
            symbolBrowserHeaderPane.SuspendLayout();
            bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // symbolBrowserHeaderPane
            // 
            symbolBrowserHeaderPane.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            symbolBrowserHeaderPane.BorderColor = System.Drawing.Color.Gray;
            symbolBrowserHeaderPane.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            symbolBrowserHeaderPane.Controls.Add(clearFilterLabel);
            symbolBrowserHeaderPane.Controls.Add(symbolBrowserLabel);
            symbolBrowserHeaderPane.Dock = System.Windows.Forms.DockStyle.Top;
            symbolBrowserHeaderPane.Location = new System.Drawing.Point(0, 0);
            symbolBrowserHeaderPane.Name = "symbolBrowserHeaderPane";
            symbolBrowserHeaderPane.Size = new System.Drawing.Size(266, 27);
            symbolBrowserHeaderPane.TabIndex = 0;
            // 
            // clearFilterLabel
            // 
            this.clearFilterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.clearFilterLabel.AutoSize = true;
            this.clearFilterLabel.LinkColor = System.Drawing.Color.Navy;
            this.clearFilterLabel.Location = new System.Drawing.Point(202, 5);
            this.clearFilterLabel.Name = "clearFilterLabel";
            this.clearFilterLabel.Size = new System.Drawing.Size(56, 13);
            this.clearFilterLabel.TabIndex = 0;
            this.clearFilterLabel.TabStop = true;
            this.clearFilterLabel.Text = "Clear Filter";
            this.clearFilterLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.clearFilterLabelLinkClicked);
            // 
            // symbolBrowserLabel
            // 
            symbolBrowserLabel.AutoSize = true;
            symbolBrowserLabel.Location = new System.Drawing.Point(8, 5);
            symbolBrowserLabel.Name = "symbolBrowserLabel";
            symbolBrowserLabel.Size = new System.Drawing.Size(42, 13);
            symbolBrowserLabel.TabIndex = 0;
            symbolBrowserLabel.Text = "Browse";
            // 
            // bottomPanel
            // 
            bottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            bottomPanel.Controls.Add(bottomLinePanel);
            bottomPanel.Controls.Add(this.displayAllCheckBox);
            bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            bottomPanel.Location = new System.Drawing.Point(0, 466);
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Size = new System.Drawing.Size(266, 21);
            bottomPanel.TabIndex = 2;
            // 
            // bottomLinePanel
            // 
            bottomLinePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            bottomLinePanel.Dock = System.Windows.Forms.DockStyle.Top;
            bottomLinePanel.Location = new System.Drawing.Point(0, 0);
            bottomLinePanel.Name = "bottomLinePanel";
            bottomLinePanel.Size = new System.Drawing.Size(266, 1);
            bottomLinePanel.TabIndex = 2;
            // 
            // displayAllCheckBox
            // 
            this.displayAllCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this.displayAllCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.displayAllCheckBox.Location = new System.Drawing.Point(5, -1);
            this.displayAllCheckBox.Name = "displayAllCheckBox";
            this.displayAllCheckBox.Size = new System.Drawing.Size(104, 23);
            this.displayAllCheckBox.TabIndex = 0;
            this.displayAllCheckBox.Text = "Display All";
            this.displayAllCheckBox.CheckedChanged += new System.EventHandler(this.displayAllCheckBoxCheckedChanged);
            // 
            // categoriesTree
            // 
            this.categoriesTree.BackColor = System.Drawing.Color.White;
            this.categoriesTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.categoriesTree.EmptyBrowserText = "Choose a category above\r\nto begin browsing...";
            this.categoriesTree.Location = new System.Drawing.Point(0, 27);
            this.categoriesTree.Margin = new System.Windows.Forms.Padding(0);
            this.categoriesTree.Name = "categoriesTree";
            this.categoriesTree.Size = new System.Drawing.Size(266, 439);
            this.categoriesTree.TabIndex = 1;
            this.categoriesTree.NodeCheckStateChanged += new System.EventHandler<QUAREVIA.Framework.UI.Controls.SliderTree.NodeCheckEventArgs>(this.categoriesTreeNodeCheckStateChanged);
            // 
            // SymbolBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.categoriesTree);
            this.Controls.Add(symbolBrowserHeaderPane);
            this.Controls.Add(bottomPanel);
            this.Name = "SymbolBrowserControl";
            this.Size = new System.Drawing.Size(266, 487);
            symbolBrowserHeaderPane.ResumeLayout(false);
            symbolBrowserHeaderPane.PerformLayout();
            bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
