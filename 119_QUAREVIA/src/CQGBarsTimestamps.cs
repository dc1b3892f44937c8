using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGBarsTimestampsClass: bar timestamps. It adds nothing to
    /// ICQGBarsTimestamps and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGBarsTimestamps.
    /// </summary>
    [ComImport, Guid("2A11E86F-5EC5-4226-9DBB-52AAC1FBA6BA"), CoClass(typeof(CQGBarsTimestampsClass))]
    public interface CQGBarsTimestamps : ICQGBarsTimestamps
    {
    }
}
