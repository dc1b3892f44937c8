/*
 * Offers a single interface call that runs a queue-driven pac import, with no dialog involved.
 */
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

using QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapperContract;

using QUAREVIA.ICSupportTools.ExportImport;

namespace QUAREVIA.ICSupportTools.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Wraps QUAREVIA.ICSupportTools.ExportImport.PacQueueImporter into an ActiveX control. 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [ComponentVersion("1.0")]
    public sealed class ImportExportAx : IImportExportAx
    {
		  public void ImportPacsFromQueue()
		  {
			   // Creates a new importer on each call and starts it immediately; no reference is
			   // kept afterward.
			   new PacQueueImporter().Start();
		  }
	}
}
