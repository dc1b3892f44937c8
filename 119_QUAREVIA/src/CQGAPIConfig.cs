using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGAPIConfigClass: the list of remote OpenAPI servers. It adds
    /// nothing to ICQGAPIConfig and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGAPIConfig.
    /// </summary>
    [ComImport, Guid("C3E14FEA-ED20-478B-82F8-27CAE61348FA"), CoClass(typeof(CQGAPIConfigClass))]
    public interface CQGAPIConfig : ICQGAPIConfig
    {
    }
}
