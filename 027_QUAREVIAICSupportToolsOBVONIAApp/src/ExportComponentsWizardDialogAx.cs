/*
 * Exposes the export pages-and-components wizard through IExportComponentsWizardDialogAx by
 * hosting it in the shared dialog wrapper base. A caller first sets a pac GUID string, which is
 * passed on to the wizard.
 */
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Interop.Components.Dialog;
using QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.ICSupportTools.ExportImport.Export;


namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Wraps QUAREVIA.ICSupportTools.ExportImport.Export.ExportPagesAndComponentsWizard into an ActiveX 
    /// control. 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [ComponentVersion("1.0")]
    public sealed class ExportComponentsWizardDialogAx : DialogBaseAx<ExportPagesAndComponentsWizard>, IExportComponentsWizardDialogAx
    {
        /// <summary>
        /// Each wrapper builds a fresh wizard and hands it to the base class.
        /// </summary>
        public ExportComponentsWizardDialogAx()
            : base(new ExportPagesAndComponentsWizard())
        {
        }

        public void SetPacGuid(string pacGuidString)
        {
            // Forwards the string unchanged, so any parsing or validation is left to the wizard.
            HostedDialog.SetPacGuid(pacGuidString);
        }
    }
}
