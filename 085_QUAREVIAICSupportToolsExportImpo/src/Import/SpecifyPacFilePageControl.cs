/*
 * Lets the user type or browse for a .pac file path and keeps that path only in the text box,
 * which PacFilePath reads and writes. The Browse handler starts the open-file dialog from the
 * current text: as a folder, as a folder plus file name, or on the desktop when the text cannot be
 * split. It writes the chosen file back. ValidatePage runs the base checks first. It then rejects
 * the page with a warning unless the path names an existing file.
 */
#region Using Directives

using System;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Properties;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    internal partial class SpecifyPacFilePageControl: WizardPageControl
    {
        #region Constructors

        public SpecifyPacFilePageControl()
        {
            InitializeComponent();
            VisibleControlButtons = WizardControlButtons.Back;
        }

        #endregion

        #region Properties

        /// <summary>
        /// No separate field backs this property. A value set here appears in the text box at once,
        /// and typed text comes back exactly as entered, untrimmed.
        /// </summary>
        internal string PacFilePath 
        {
            [DebuggerStepThrough]
            get 
            {
                return _pacFilePathTextBox.Text;
            }
            [DebuggerStepThrough]
            set 
            {
                _pacFilePathTextBox.Text = value; 
            }
        }
        #endregion

        #region Event Handlers

        private void browseButtonClick(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Pac Files (*.pac)|*.pac";

            // Text naming an existing directory opens the dialog inside it with no file
            // preselected; for example "C:\Packs" starts there with an empty name.
            if (Directory.Exists(PacFilePath))
            {
                openFileDialog.InitialDirectory = PacFilePath;
                openFileDialog.FileName = string.Empty;
            }
            else
            {
                // Any other text is split into folder and file name; for example "C:\Packs\a.pac"
                // gives "C:\Packs" and "a.pac". Text that these Path methods reject lands in the
                // catch, which starts on the desktop instead.
                try
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(PacFilePath);
                    openFileDialog.FileName = Path.GetFileName(PacFilePath);
                }
                catch
                {
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(
                                                          Environment.SpecialFolder.Desktop);
                    openFileDialog.FileName = string.Empty;
                }
            }

            // A PathTooLongException raised while the dialog runs is shown as a warning, and
            // PacFilePath keeps its old value.
            try
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    PacFilePath = openFileDialog.FileName;
                }
            }
            catch (PathTooLongException pathException)
            {
                MessageBox.Show(pathException.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public override bool ValidatePage()
        {
            // The base check runs first and returns early, so the file check and its message box
            // are skipped when the base check fails.
            if (!base.ValidatePage())
            {
                return false;
            }
            return checkPacFilePathAvailability();
        }

        #endregion

        #region Private Functions

        private bool checkPacFilePathAvailability()
        {
            // An empty path or a directory path also fails here, because File.Exists is false for
            // both; the user sees the FileDoesNotExist warning and the page stays invalid.
            if (!File.Exists(PacFilePath))
            {
                MessageBox.Show(Resources.FileDoesNotExist, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        #endregion
    }
}
