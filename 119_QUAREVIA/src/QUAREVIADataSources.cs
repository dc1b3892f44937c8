using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIADataSourcesClass: data sources by abbreviation. It adds
    /// nothing to ICQGDataSources and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGDataSources.
    /// </summary>
    [ComImport, Guid("13D2C727-634F-4F12-A5A2-AFDE11AC69B9"), CoClass(typeof(QUAREVIADataSourcesClass))]
    public interface QUAREVIADataSources : ICQGDataSources
    {
    }
}
