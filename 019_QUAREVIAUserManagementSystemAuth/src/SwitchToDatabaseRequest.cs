/*
 * Sealed request whose one flag selects switching to the primary database when true.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public sealed class SwitchToDatabaseRequest
    {
        public bool SwitchToPrimary;

        /// <summary>
        /// Prints the flag, for example "SwitchToPrimary=True".
        /// </summary>
        public override string ToString()
        {
            return string.Format("SwitchToPrimary={0}", SwitchToPrimary);
        }
    }
}
