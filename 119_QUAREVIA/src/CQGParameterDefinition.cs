using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One parameter definition, as ICQGParameterDefinitions hands it out. The files use it only as
    /// a parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("0E09AEB1-A00A-4B60-B07C-14D3E1B1C36F")]
    public interface CQGParameterDefinition
    {
    }
}
