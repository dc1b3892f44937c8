using System;

namespace QUAREVIA.Metadata.Service.LoginContract
{
    /// <summary>
    /// Reports the login step that starts, e.g. "Login to provisioning".
    /// </summary>
    public class LoginStatusChangedEventArgs : EventArgs
    {
        private readonly string _statusName;

        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public LoginStatusChangedEventArgs(string statusName)
        {
            _statusName = statusName;
        }

        /// <summary>Gets the name of the step.</summary>
        public string StatusName
        {
            get { return _statusName; }
        }
    }
}
