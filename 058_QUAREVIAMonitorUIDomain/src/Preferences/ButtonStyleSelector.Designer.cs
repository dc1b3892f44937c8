using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.RadioButton;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;
using RadioButton = QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton;


namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
	partial class ButtonStyleSelector
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_titleLabel = new System.Windows.Forms.Label();
			_style1Button = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_style2Button = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_style3Button = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_radioButtonPanel = new System.Windows.Forms.Panel();
			_style1RadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
			_style3RadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
			_style2RadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
			_radioButtonPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _titleLabel
			// 
			_titleLabel.AutoSize = true;
			_titleLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			_titleLabel.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
			_titleLabel.Location = new System.Drawing.Point(0, 0);
			_titleLabel.Name = "_titleLabel";
			_titleLabel.Size = new System.Drawing.Size(76, 13);
			_titleLabel.TabIndex = 0;
			_titleLabel.Text = "Button style";
			// 
			// _style1Button
			// 
			_style1Button.AutoSize = true;
			_style1Button.AutoWidth = true;
			_style1Button.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			_style1Button.Image = null;
			_style1Button.Location = new System.Drawing.Point(21, 17);
			_style1Button.Name = "_style1Button";
			_style1Button.Padding = new System.Windows.Forms.Padding(8, 4, 8, 3);
			_style1Button.Size = new System.Drawing.Size(90, 25);
			_style1Button.TabIndex = 0;
			_style1Button.Text = "Button Style 1";
			_style1Button.Toggle2 = false;
			_style1Button.UseVisualStyleBackColor = true;
			// 
			// _style2Button
			// 
			_style2Button.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Style2;
			_style2Button.AutoSize = true;
			_style2Button.AutoWidth = true;
			_style2Button.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			_style2Button.Image = null;
			_style2Button.Location = new System.Drawing.Point(21, 43);
			_style2Button.Name = "_style2Button";
			_style2Button.Padding = new System.Windows.Forms.Padding(8, 4, 8, 3);
			_style2Button.Size = new System.Drawing.Size(90, 25);
			_style2Button.TabIndex = 1;
			_style2Button.TabStop = false;
			_style2Button.Text = "Button Style 2";
			_style2Button.Toggle2 = false;
			_style2Button.UseVisualStyleBackColor = true;
			// 
			// _style3Button
			// 
			_style3Button.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat;
			_style3Button.AutoSize = true;
			_style3Button.AutoWidth = true;
			_style3Button.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			_style3Button.Image = null;
			_style3Button.Location = new System.Drawing.Point(21, 69);
			_style3Button.Name = "_style3Button";
			_style3Button.Padding = new System.Windows.Forms.Padding(8, 4, 8, 3);
			_style3Button.Size = new System.Drawing.Size(90, 25);
			_style3Button.TabIndex = 2;
			_style3Button.TabStop = false;
			_style3Button.Text = "Button Style 3";
			_style3Button.Toggle2 = false;
			_style3Button.UseVisualStyleBackColor = true;
			// 
			// _radioButtonPanel
			// 
			_radioButtonPanel.Controls.Add(_style1RadioButton);
			_radioButtonPanel.Controls.Add(_style2RadioButton);
			_radioButtonPanel.Controls.Add(_style3RadioButton);
			_radioButtonPanel.Location = new System.Drawing.Point(0, 16);
			_radioButtonPanel.Name = "_radioButtonPanel";
			_radioButtonPanel.Size = new System.Drawing.Size(18, 78);
			_radioButtonPanel.TabIndex = 0;
			// 
			// _style1RadioButton
			// 
			_style1RadioButton.AutoSize = true;
			_style1RadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
			_style1RadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			_style1RadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			_style1RadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
			_style1RadioButton.Location = new System.Drawing.Point(3, 8);
			_style1RadioButton.Name = "_style1RadioButton";
			_style1RadioButton.Size = new System.Drawing.Size(17, 11);
			_style1RadioButton.TabIndex = 0;
			_style1RadioButton.UseVisualStyleBackColor = true;
			// 
			// _style3RadioButton
			// 
			_style3RadioButton.AutoSize = true;
			_style3RadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
			_style3RadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			_style3RadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			_style3RadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
			_style3RadioButton.Location = new System.Drawing.Point(3, 60);
			_style3RadioButton.Name = "_style3RadioButton";
			_style3RadioButton.Size = new System.Drawing.Size(17, 11);
			_style3RadioButton.TabIndex = 2;
			_style3RadioButton.UseVisualStyleBackColor = true;
			// 
			// _style2RadioButton
			// 
			_style2RadioButton.AutoSize = true;
			_style2RadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
			_style2RadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			_style2RadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			_style2RadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
			_style2RadioButton.Location = new System.Drawing.Point(3, 34);
			_style2RadioButton.Name = "_style2RadioButton";
			_style2RadioButton.Size = new System.Drawing.Size(17, 11);
			_style2RadioButton.TabIndex = 1;
			_style2RadioButton.UseVisualStyleBackColor = true;
			// 
			// ButtonStyleSelector
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(_radioButtonPanel);
			Controls.Add(_style1Button);
			Controls.Add(_style2Button);
			Controls.Add(_style3Button);
			Controls.Add(_titleLabel);
			Name = "ButtonStyleSelector";
			Size = new System.Drawing.Size(111, 99);
			_radioButtonPanel.ResumeLayout(false);
			_radioButtonPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private Label _titleLabel;
		private Button _style1Button;
		private Button _style2Button;
		private Button _style3Button;
		private Panel _radioButtonPanel;
		private RadioButton _style1RadioButton;
		private RadioButton _style3RadioButton;
		private RadioButton _style2RadioButton;
	}
}
