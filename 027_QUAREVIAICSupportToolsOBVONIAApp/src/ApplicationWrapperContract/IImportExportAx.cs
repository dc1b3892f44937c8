namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The import of queued PAC files (ImportExportAx) as the host sees it.
    /// </summary>
    [ComVisible(true)]
    [Guid("66F572C7-0885-4451-BAB4-829A4E3F706C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IImportExportAx
    {
        /// <summary>
        /// Imports the PAC files waiting in the import queue folder.
        /// </summary>
        void ImportPacsFromQueue();
    }
}
