/*
 * Exposes the import pages-and-components wizard through IImportComponentsWizardDialogAx by
 * hosting it in the shared dialog wrapper base. A caller sets the pac file path, which is passed
 * on to the wizard.
 */
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

using QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Framework.Interop.Components.Dialog;
using QUAREVIA.ICSupportTools.ExportImport.Import;


namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Wraps QUAREVIA.ICSupportTools.ExportImport.Import.ImportPagesAndComponentsWizard into an ActiveX 
    /// control. 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [ComponentVersion("1.0")]
    public sealed class ImportComponentsWizardDialogAx : DialogBaseAx<ImportPagesAndComponentsWizard>, IImportComponentsWizardDialogAx
    {
        /// <summary>
        /// Each wrapper builds a fresh wizard and hands it to the base class.
        /// </summary>
        public ImportComponentsWizardDialogAx()
            : base(new ImportPagesAndComponentsWizard())
        {
        }

        public void SetPacFilePath(string pacFilePath)
        {
            // Passes the path through as given, so checks on whether the file exists are left to
            // the wizard.
            HostedDialog.SetPacFilePath(pacFilePath);
        }

    }
}
