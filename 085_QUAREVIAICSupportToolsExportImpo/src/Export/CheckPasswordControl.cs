using System;
using System.Windows.Forms;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
	/// <summary>
	/// Asks for the password of a password-protected package; an empty password is refused.
	/// </summary>
	internal class CheckPasswordControl : WizardPageControl, ITextEntryControl
	{
		private readonly Framework.UI.Controls.TextBox.TextBox _passwordTextBox;
		private readonly Framework.UI.Controls.Button.Button _okButton;
		private readonly Framework.UI.Controls.Button.Button _cancelButton;

		/// <summary>
		/// Creates an instance of <see cref="CheckPasswordControl"/> class.
		/// </summary>
		public CheckPasswordControl()
		{
			CaptionLabel.Text = "Password";
			DetailsLabel.Text = "The package is protected by a password. Enter the password:";
			_passwordTextBox = new Framework.UI.Controls.TextBox.TextBox { Name = "_passwordTextBox", Dock = DockStyle.Top, UseSystemPasswordChar = true };
			_okButton = new Framework.UI.Controls.Button.Button { Name = "_okButton", Text = "OK", DialogResult = DialogResult.OK };
			_cancelButton = new Framework.UI.Controls.Button.Button { Name = "_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttonsPanel.Controls.Add(_cancelButton);
			buttonsPanel.Controls.Add(_okButton);
			ContentPanel.Controls.Add(buttonsPanel);
			ContentPanel.Controls.Add(_passwordTextBox);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (ParentForm != null)
			{
				ParentForm.AcceptButton = _okButton;
				ParentForm.CancelButton = _cancelButton;
			}
		}

		/// <summary>
		/// Gets or sets the password entered.
		/// </summary>
		public string EnteredText
		{
			get { return _passwordTextBox.Text; }
			set { _passwordTextBox.Text = value; }
		}

		/// <summary>
		/// An empty password is refused with a warning.
		/// </summary>
		public bool Verify()
		{
			if (string.IsNullOrEmpty(EnteredText))
			{
				MessageBox.Show(Properties.Resources.EmptyPassword, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			return true;
		}
	}
}
