using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One condition definition, as ICQGConditionDefinitions hands it out. The files use it only as
    /// a parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("9DA24C05-146D-42F2-BCAD-F16A55E93D5F")]
    public interface CQGConditionDefinition
    {
    }
}
