/*
 * Hosts the export/import entry form in the shared dialog wrapper base so it can be used as an
 * ActiveX dialog. Unlike the two wizard wrappers, it adds no members of its own.
 */
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

using QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Framework.Interop.Components.Dialog;
using QUAREVIA.ICSupportTools.ExportImport;


namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Wraps QUAREVIA.ICSupportTools.ExportImport.ExportImportEntryForm into an ActiveX control. 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [ComponentVersion("2.0")]
    public sealed class ImpExpWizardDialogAx : DialogBaseAx<ExportImportEntryForm>
    {
        /// <summary>
        /// Each wrapper supplies its own new entry form to the base.
        /// </summary>
        public ImpExpWizardDialogAx()
            : base(new ExportImportEntryForm())
        {
        }
    }
}
