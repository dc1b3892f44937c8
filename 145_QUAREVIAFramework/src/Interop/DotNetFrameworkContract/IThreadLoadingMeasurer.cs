namespace QUAREVIA.Framework.Interop.DotNetFrameworkContract
{
    /// <summary>
    /// Contract under which the host's component configuration names the thread-loading measurer:
    /// a runnable component that records, while it runs, each stall of the thread it watches.
    /// </summary>
    public interface IThreadLoadingMeasurer
    {
    }
}
