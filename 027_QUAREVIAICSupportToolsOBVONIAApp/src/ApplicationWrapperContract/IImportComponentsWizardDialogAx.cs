namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    using QUAREVIA.Framework.Interop.ComponentsContract;

    /// <summary>
    /// The import wizard of pages and components (ImportComponentsWizardDialogAx) as the host sees it.
    /// </summary>
    [ComVisible(true)]
    [Guid("DFB2C768-31E1-4A85-88CB-CEBBC02ABAE7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IImportComponentsWizardDialogAx : IDialogBaseAx
    {
        /// <summary>
        /// Sets the PAC file to import.
        /// </summary>
        void SetPacFilePath(string pacFilePath);
    }
}
