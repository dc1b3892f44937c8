using System;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents individual record of Agent Log.
    /// </summary>
    public class LoggingEventData
    {
        /// <summary>
        /// Plain mutable record with no validation; strings may be null and Timestamp defaults to
        /// DateTime.MinValue.
        /// </summary>
        private int _id;
        private string _hostName;
        private string _userName;
        private DateTime _timestamp;
        private string _application;
        private string _baseDirectory;
        private string _message;

        /// <summary>
        /// Gets or sets the ID of the record.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name of the host where agent is running.
        /// </summary>
        public string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the user running agent.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Gets or sets the timestamp of the record.
        /// </summary>
        public DateTime Timestamp
        {
            // No DateTimeKind is enforced on the timestamp.
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        public string Application
        {
            get { return _application; }
            set { _application = value; }
        }

        /// <summary>
        /// Gets or sets the directory from which the application runs.
        /// </summary>
        public string BaseDirectory
        {
            get { return _baseDirectory; }
            set { _baseDirectory = value; }
        }

        /// <summary>
        /// Gets or sets the message of the record.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
