using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGParameterDefinitionsClass: parameter definitions by name. It
    /// adds nothing to ICQGParameterDefinitions and carries its Guid, so a cast to it is a
    /// QueryInterface for ICQGParameterDefinitions.
    /// </summary>
    [ComImport, Guid("25B0C0D4-8C75-4287-AE4E-62C9805C659B"), CoClass(typeof(CQGParameterDefinitionsClass))]
    public interface CQGParameterDefinitions : ICQGParameterDefinitions
    {
    }
}
