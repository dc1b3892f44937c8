using System;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Login
{
    /// <summary>
    /// An active login session of a user: its key, when it started and on which machine. Travels
    /// in web service results, so it keeps a parameterless constructor and settable properties.
    /// </summary>
    [Serializable]
    public class LoginSessionDescriptor
    {
        /// <summary>Gets or sets the key of the session.</summary>
        public int LoginSessionKey { get; set; }

        /// <summary>Gets or sets when the session started.</summary>
        public DateTime LoginDateTime { get; set; }

        /// <summary>Gets or sets the machine the session runs on.</summary>
        public string MachineName { get; set; }
    }
}
