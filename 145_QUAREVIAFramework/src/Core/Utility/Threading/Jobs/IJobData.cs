namespace QUAREVIA.Framework.Core.Utility.Threading.Jobs
{
    /// <summary>
    /// A scheduled job's stored record (name, status, last and next start, last result), as a job
    /// manager keeps it.
    /// </summary>
    public interface IJobData
    {
    }
}
