using System;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents an individual record of the Job Event Log.
    /// </summary>
    public class JobEventLogData
    {
        /// <summary>
        /// All fields are readonly, so a log record is immutable after construction.
        /// </summary>
        private readonly int _id;
        private readonly int _jobID;
        private readonly DateTime _eventUtcTimestamp;
        private readonly string _message;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="id">
        /// The ID of the event log record.
        /// </param>
        /// <param name="jobID">
        /// The ID of an agent service job.
        /// </param>
        /// <param name="eventUtcTimestamp">
        /// The UTC date and time of the event.
        /// </param>
        /// <param name="message">
        /// Message of the job event.
        /// </param>
        public JobEventLogData(int id, int jobID, DateTime eventUtcTimestamp, string message)
        {
            _id = id;
            _jobID = jobID;
            _eventUtcTimestamp = eventUtcTimestamp;
            _message = message;
        }

        /// <summary>
        /// Gets the ID of the event log record.
        /// </summary>
        public int ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the ID of the job.
        /// </summary>
        public int JobID
        {
            get { return _jobID; }
        }

        /// <summary>
        /// Gets the UTC date and time of the event log record.
        /// </summary>
        public DateTime EventUtcTimestamp
        {
            get { return _eventUtcTimestamp; }
        }

        /// <summary>
        /// Gets the message of the event log record.
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// See <see cref="System.Object.ToString" />.
        /// </summary>
        /// <returns>
        /// <inheritdoc cref="System.Object.ToString" />
        /// </returns>
        public override string ToString()
        {
            // The timestamp is formatted with the current culture.
            return string.Format("[ID={0}, JobID={1}, EventUtcTimestamp={2}, Message={3}]",
                _id, _jobID, _eventUtcTimestamp, _message);
        }
    }
}
