namespace QUAREVIA.Framework.Service.FileFetcherContract
{
    /// <summary>
    /// Builds the schedulers of the file fetcher's periodic tasks.
    /// </summary>
    public interface IPeriodicTaskSchedulerBuilder
    {
    }
}
