namespace QUAREVIA.Framework.Core.Utility.Threading.Jobs
{
    /// <summary>The state of a scheduled job.</summary>
    public enum JobStatus
    {
        /// <summary>The job is loaded and waits for its next start.</summary>
        Loaded = 0,
    }
}
