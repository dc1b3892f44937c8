using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One timed bars request, as the TimedBars events pass it. The files use it only as a
    /// parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("801BE689-9BDB-4216-B297-2437D8BEE60B")]
    public interface CQGTimedBars
    {
    }
}
