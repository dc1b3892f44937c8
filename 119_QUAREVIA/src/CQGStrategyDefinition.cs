using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One strategy definition, as ICQGStrategyDefinitions hands it out. The files use it only as a
    /// parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("44A93437-837B-4F9E-945E-21AF9F7B8D21")]
    public interface CQGStrategyDefinition
    {
    }
}
