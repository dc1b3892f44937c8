using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One ticks request, as the TicksAdded event passes it. The files use it only as a parameter
    /// or result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("4A7A0B76-3A80-4ABA-8CFA-14A62766A9AC")]
    public interface CQGTicks
    {
    }
}
