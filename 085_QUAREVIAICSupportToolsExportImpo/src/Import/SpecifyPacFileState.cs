using System;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Export;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Wizard state behind the .pac file page of the import: going forward reads the package's
	/// general information, asks for its password when it has one, and shows its components.
	/// </summary>
	internal class SpecifyPacFileState : WizardState
	{
		private string _pacFilePath = string.Empty;
		private string _password;
		private DIOPacGeneralInfo _pacGeneralInfo;

		/// <summary>
		/// The first state of the import wizard.
		/// </summary>
		public SpecifyPacFileState(WizardManager manager)
			: base(manager)
		{
		}

		/// <summary>
		/// Coming from the operation selection step, Back returns to it.
		/// </summary>
		public SpecifyPacFileState(SelectExportImportOperationState previousState)
			: base(previousState)
		{
		}

		/// <summary>
		/// Copy constructor for later states, carrying the package, its path and password.
		/// </summary>
		protected SpecifyPacFileState(SpecifyPacFileState previousState)
			: base(previousState)
		{
			_pacFilePath = previousState.PacFilePath;
			_password = previousState.Password;
			_pacGeneralInfo = previousState.PacGeneralInfo;
		}

		protected override Type PageControlType
		{
			[DebuggerStepThrough]
			get { return typeof(SpecifyPacFilePageControl); }
		}

		protected new PagesAndComponentsManager Manager
		{
			[DebuggerStepThrough]
			get { return (PagesAndComponentsManager)base.Manager; }
		}

		/// <summary>
		/// Gets the path of the package file.
		/// </summary>
		public string PacFilePath
		{
			[DebuggerStepThrough]
			get { return _pacFilePath; }
		}

		/// <summary>
		/// Gets the package password; null when the package has none.
		/// </summary>
		public string Password
		{
			[DebuggerStepThrough]
			get { return _password; }
		}

		/// <summary>
		/// Gets the general information of the package.
		/// </summary>
		public DIOPacGeneralInfo PacGeneralInfo
		{
			[DebuggerStepThrough]
			get { return _pacGeneralInfo; }
		}

		/// <summary>
		/// Shows the given package file on the page instead of the folder of the last imported
		/// package.
		/// </summary>
		public void SetPacFilePath(string pacFilePath)
		{
			((SpecifyPacFilePageControl)GetCurrentPageControl()).PacFilePath = pacFilePath;
		}

		/// <summary>
		/// The page starts at the folder of the last imported package.
		/// </summary>
		protected override void OnInitializePageControlInternal(WizardPageControl pageControl)
		{
			var pacFilePageControl = pageControl as SpecifyPacFilePageControl;
			if (pacFilePageControl != null)
			{
				pacFilePageControl.PacFilePath = ICUtil.GetLastImportPacFilePath();
			}
		}

		/// <summary>
		/// An invalid package ends in the error state; a cancelled or wrong password keeps the
		/// wizard on this page.
		/// </summary>
		protected override WizardState GetNextStateInternal()
		{
			var pageControl = (SpecifyPacFilePageControl)GetCurrentPageControl();
			_pacFilePath = pageControl.PacFilePath;
			try
			{
				_pacGeneralInfo = Manager.DataSource.GetImportPacGeneralInfo(_pacFilePath);
				if (_pacGeneralInfo == null || !_pacGeneralInfo.IsValid)
				{
					throw new InvalidPacFileException(string.Format("'{0}' is not a valid package file.", _pacFilePath));
				}

				_password = null;
				if (_pacGeneralInfo.IsPassworded)
				{
					var dialog = new TextEntryDialog { Mode = TextEntryFormMode.CheckPassword, Text = pageControl.ParentForm.Text };
					if (dialog.ShowDialog() != DialogResult.OK)
					{
						return null;
					}

					if (!Manager.DataSource.VerifyImportPacPassword(_pacFilePath, _pacGeneralInfo.Id, dialog.EnteredText))
					{
						MessageBox.Show(Properties.Resources.ImportPacPasswordIsNotValidWarning, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return null;
					}

					_password = dialog.EnteredText;
				}
			}
			catch (Exception exception)
			{
				return GetErrorState(exception);
			}

			return new ViewIncludedComponentsState(this);
		}

		protected override WizardState GetErrorState(Exception error)
		{
			return new ImportErrorState(this, error);
		}
	}
}
