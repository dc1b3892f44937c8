using System.Drawing;
using System.Windows.Forms;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
	/// <summary>
	/// The first page of the crash report dialog: asks whether to send the crash report (Yes) or
	/// not (No), and offers not to show the dialog again for a while.
	/// </summary>
	public class StartPageControl : PageControl
	{
		private readonly CheckBox _suppressDialogCheckBox;

		public StartPageControl()
		{
			var messageLabel = new Label
			{
				Text = "The application closed unexpectedly.\r\nDo you want to send a crash report to help solve the problem?",
				Dock = DockStyle.Fill,
				Padding = new Padding(12),
			};

			_suppressDialogCheckBox = new CheckBox
			{
				Text = string.Format("Do not show this dialog for {0} days", CrashReportSupervisor.CrashReportDialogSuppressInterval.Days),
				Dock = DockStyle.Bottom,
				Padding = new Padding(12, 0, 0, 0),
				AutoSize = true,
			};

			var yesButton = new Button { Text = "Send", DialogResult = DialogResult.Yes, Name = "_yesButton" };
			var noButton = new Button { Text = "Don't send", DialogResult = DialogResult.No, Name = "_noButton" };
			yesButton.Click += HandleButtonClick;
			noButton.Click += HandleButtonClick;

			var buttonsPanel = new FlowLayoutPanel
			{
				Dock = DockStyle.Bottom,
				FlowDirection = FlowDirection.RightToLeft,
				AutoSize = true,
				BackColor = Color.FromArgb(161, 161, 161),
			};
			buttonsPanel.Controls.Add(noButton);
			buttonsPanel.Controls.Add(yesButton);

			Controls.Add(messageLabel);
			Controls.Add(_suppressDialogCheckBox);
			Controls.Add(buttonsPanel);
		}

		/// <summary>
		/// Gets the check box that suppresses the dialog for <see cref="CrashReportSupervisor.CrashReportDialogSuppressInterval"/>.
		/// </summary>
		public CheckBox SuppressDialogCheckBox
		{
			get { return _suppressDialogCheckBox; }
		}
	}
}
