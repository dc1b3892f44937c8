using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One execution pattern parameter, as ICQGExecutionPatternParameters.Add returns it. The files
    /// use it only as a parameter or result type and call no member on it, so it declares none; its
    /// Guid is generated.
    /// </summary>
    [ComImport, Guid("F70F2117-EA73-403A-A9E9-1A56805B3BB1")]
    public interface CQGExecutionPatternParameter
    {
    }
}
