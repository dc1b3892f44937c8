using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One data source, as ICQGDataSources hands it out. The files use it only as a parameter or
    /// result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("71B069C8-CA2F-4AFE-BC69-BEE831371485")]
    public interface QUAREVIADataSource
    {
    }
}
