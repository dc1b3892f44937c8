using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGQFormulaDefinitionsClass: formula definitions by name. It adds
    /// nothing to ICQGQFormulaDefinitions and carries its Guid, so a cast to it is a QueryInterface
    /// for ICQGQFormulaDefinitions.
    /// </summary>
    [ComImport, Guid("3C0110A3-C70C-4F90-86B7-0449B0817488"), CoClass(typeof(CQGQFormulaDefinitionsClass))]
    public interface CQGQFormulaDefinitions : ICQGQFormulaDefinitions
    {
    }
}
