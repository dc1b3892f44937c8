namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    using QUAREVIA.Framework.Interop.ComponentsContract;

    /// <summary>
    /// The export wizard of pages and components (ExportComponentsWizardDialogAx) as the host sees it.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C78160C-A5DC-4D3D-92C3-4EBC64F7DC4E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IExportComponentsWizardDialogAx : IDialogBaseAx
    {
        /// <summary>
        /// Sets the id of an exported PAC, to export it again.
        /// </summary>
        void SetPacGuid(string pacGuidString);
    }
}
