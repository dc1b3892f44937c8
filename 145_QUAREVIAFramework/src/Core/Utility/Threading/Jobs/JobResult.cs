namespace QUAREVIA.Framework.Core.Utility.Threading.Jobs
{
    /// <summary>The result of the last run of a scheduled job, stored as a byte.</summary>
    public enum JobResult : byte
    {
    }
}
