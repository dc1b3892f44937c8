using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGAlgorithmicOrderDefinitionsClass: algorithmic order definitions.
    /// It adds nothing to ICQGAlgorithmicOrderDefinitions and carries its Guid, so a cast to it is
    /// a QueryInterface for ICQGAlgorithmicOrderDefinitions.
    /// </summary>
    [ComImport, Guid("66B04E87-816D-4EFC-AA43-87E14716B43B"), CoClass(typeof(CQGAlgorithmicOrderDefinitionsClass))]
    public interface CQGAlgorithmicOrderDefinitions : ICQGAlgorithmicOrderDefinitions
    {
    }
}
