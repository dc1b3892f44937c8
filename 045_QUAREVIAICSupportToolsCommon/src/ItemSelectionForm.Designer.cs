using System.ComponentModel;
using System.Windows.Forms;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// ItemSelectionForm designer class.
    /// </summary>
    partial class ItemSelectionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ItemSelectionForm));
            this.btnOk = new Button();
            this.selectionList = new ListBox();
            Button btnCancel = new Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // selectionList
            // 
            resources.ApplyResources(this.selectionList, "selectionList");
            this.selectionList.FormattingEnabled = true;
            this.selectionList.Name = "selectionList";
            // 
            // ItemSelectionForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.selectionList);
            this.Controls.Add(btnCancel);
            this.Controls.Add(this.btnOk);
            this.Name = "ItemSelectionForm";
            this.ResumeLayout(false);
        }

        private Button btnOk;
        private ListBox selectionList;
    }
}
