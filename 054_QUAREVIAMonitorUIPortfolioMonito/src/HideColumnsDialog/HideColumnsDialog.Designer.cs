namespace QUAREVIA.Monitor.UI.PortfolioMonitor.HideColumnsDialog
{
	partial class HideColumnsDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private QUAREVIA.Framework.UI.Controls.Button.Button _baseButtonCancel;
		private QUAREVIA.Framework.UI.Controls.Button.Button _baseButtonOK;
		private System.Windows.Forms.Label _availableColumnsLabel;
		private QUAREVIA.Framework.UI.Controls.ListBox.CheckedListBox _columnsListBox;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this._baseButtonCancel = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._baseButtonOK = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._availableColumnsLabel = new System.Windows.Forms.Label();
			this._columnsListBox = new QUAREVIA.Framework.UI.Controls.ListBox.CheckedListBox();
			this.SuspendLayout();
			// 
			// _baseButtonCancel
			// 
			this._baseButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._baseButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._baseButtonCancel.Image = null;
			this._baseButtonCancel.Location = new System.Drawing.Point(114, 231);
			this._baseButtonCancel.Name = "_baseButtonCancel";
			this._baseButtonCancel.Size = new System.Drawing.Size(75, 25);
			this._baseButtonCancel.TabIndex = 2;
			this._baseButtonCancel.Text = "Cancel";
			this._baseButtonCancel.Toggle2 = false;
			this._baseButtonCancel.UseVisualStyleBackColor = true;
			// 
			// _baseButtonOK
			// 
			this._baseButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._baseButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._baseButtonOK.Image = null;
			this._baseButtonOK.Location = new System.Drawing.Point(24, 231);
			this._baseButtonOK.Name = "_baseButtonOK";
			this._baseButtonOK.Size = new System.Drawing.Size(75, 25);
			this._baseButtonOK.TabIndex = 1;
			this._baseButtonOK.Text = "OK";
			this._baseButtonOK.Toggle2 = false;
			this._baseButtonOK.UseVisualStyleBackColor = true;
			// 
			// _availableColumnsLabel
			// 
			this._availableColumnsLabel.AutoSize = true;
			this._availableColumnsLabel.Location = new System.Drawing.Point(12, 5);
			this._availableColumnsLabel.Name = "_availableColumnsLabel";
			this._availableColumnsLabel.Size = new System.Drawing.Size(93, 13);
			this._availableColumnsLabel.TabIndex = 3;
			this._availableColumnsLabel.Text = "Available Columns";
			// 
			// _columnsListBox
			// 
			this._columnsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this._columnsListBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this._columnsListBox.CheckOnClick = true;
			this._columnsListBox.FormattingEnabled = true;
			this._columnsListBox.Location = new System.Drawing.Point(12, 21);
			this._columnsListBox.Name = "_columnsListBox";
			this._columnsListBox.Size = new System.Drawing.Size(188, 199);
			this._columnsListBox.TabIndex = 0;
			// 
			// HideColumnsDialog
			// 
			this.AcceptButton = this._baseButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(223)))), ((int)(((byte)(227)))));
			this.CancelButton = this._baseButtonCancel;
			this.ClientSize = new System.Drawing.Size(212, 266);
			this.ControlBox = false;
			this.Controls.Add(this._columnsListBox);
			this.Controls.Add(this._availableColumnsLabel);
			this.Controls.Add(this._baseButtonOK);
			this.Controls.Add(this._baseButtonCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(220, 300);
			this.Name = "HideColumnsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "HideColumnsDialog";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
