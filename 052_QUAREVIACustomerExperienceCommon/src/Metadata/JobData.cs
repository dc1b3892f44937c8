using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Threading.Jobs;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Job record; the short constructor creates an enabled job in Loaded status with no schedule,
    /// result, logs or XML.
    /// </summary>
    public class JobData: IJobData
    {
        public JobData(int id, string name): this(id, name, true, JobStatus.Loaded, null, null, null, false, null, null)
        {
        }

        public JobData(int id, string name, bool isEnabled, JobStatus status, 
            DateTime? nextStartUtcDateTime, DateTime? lastStartUtcDateTime, 
            byte? lastResult, bool logsExist, string xmlData, string xmlConfiguration)
        {
            Id = id;
            Name = name;
            IsEnabled = isEnabled;
            Status = status;
            NextStartUtcDateTime = nextStartUtcDateTime;
            LastStartUtcDateTime = lastStartUtcDateTime;
            // The stored byte is cast directly to JobResult with no range check, so an undefined
            // value is kept as is.
            LastResult = (JobResult?)lastResult;
            LogsExist = logsExist;
            XmlData = xmlData;
            XmlConfiguration = xmlConfiguration;
        }

        /// <summary>
        /// Gets the ID of the job.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the name of the job.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets a value indicating whether the job is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the status of the job.
        /// </summary>
        public JobStatus Status { get; set; }

        /// <summary>
        /// Gets the UTC date and time of the next start of the job.
        /// </summary>
        public DateTime? NextStartUtcDateTime { get; set; }

        /// <summary>
        /// Gets the UTC date and time of the last start of the job.
        /// </summary>
        public DateTime? LastStartUtcDateTime { get; set; }

        /// <summary>
        /// Gets the result of the job.
        /// </summary>
        public JobResult? LastResult { get; set; }

        /// <summary>
        /// Gets a value indicating whether the job logs exist.
        /// </summary>
        [DbIgnore]
        public bool LogsExist { get; private set; }

        /// <summary>
        /// Gets or sets the XML of the data of the job.
        /// </summary>
        public string XmlData { get; set; }

        /// <summary>
        /// Gets or sets the XML of the configuration of the job.
        /// </summary>
        public string XmlConfiguration { get; set; }

        /// <summary>
        /// Gets the name of the status of the job.
        /// </summary>
        [DbIgnore]
        public string StatusName
        {
            // Description text comes from the enum extension helper, not the member name.
            get { return Status.GetEnumDescription(); }
        }

        /// <summary>
        /// Gets the name of the result of the job.
        /// </summary>
        [DbIgnore]
        public string LastResultName
        {
            // Called on a nullable result, so it must cope with a job that has never run.
            get { return LastResult.GetEnumDescription(); }
        }

        /// <summary>
        /// The output includes a trailing space after the closing bracket.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ID={0}, Name={1}, IsEnabled={2}, Status={3}, " +
                "LastStated={4}, LastResult={5}] ", Id, Name, IsEnabled, Status, 
                LastStartUtcDateTime, LastResultName);
        }
    }
}
