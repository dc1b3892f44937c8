using System;

namespace QUAREVIA.IM.Domain.Data
{
    /// <summary>
    /// The messenger's user: the account name on the XMPP server, the role the user acts in and the
    /// name shown to others. A client request carries its user, so the user is serializable.
    /// </summary>
    [Serializable]
    public sealed class User
    {
        private string _userId = string.Empty;
        private UserRole _role;
        private string _displayName = string.Empty;

        /// <summary>
        /// The user name of the XMPP account (the part before '@').
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        public UserRole Role
        {
            get { return _role; }
            set { _role = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
    }
}
