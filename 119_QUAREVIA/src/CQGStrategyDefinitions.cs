using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGStrategyDefinitionsClass: strategy definitions by index. It adds
    /// nothing to ICQGStrategyDefinitions and carries its Guid, so a cast to it is a QueryInterface
    /// for ICQGStrategyDefinitions.
    /// </summary>
    [ComImport, Guid("38C2A597-1240-41A3-BD08-927978E408C2"), CoClass(typeof(CQGStrategyDefinitionsClass))]
    public interface CQGStrategyDefinitions : ICQGStrategyDefinitions
    {
    }
}
