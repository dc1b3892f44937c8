using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    /// <summary>
    /// Serializable update request. Nothing here ties NoPassword to Password, so a caller can set
    /// both. Password is carried as bytes rather than a string, so the caller chooses the encoding
    /// of the mangled text that PasswordUtility.ManglePassword returns.
    /// </summary>
    [Serializable]
    public class ClientEnablementUpdate
    {
        /// <summary>
        /// QUAREVIA ROM client ID
        /// </summary>
        public uint ClientRomNumber;

        /// <summary>
        /// Login name to update
        /// </summary>
        public string Login;

        /// <summary>
        /// Class of service name to update 
        /// </summary>
        public string ClassOfService;

        /// <summary>
        /// Defines for which LAN id to update 
        /// </summary>
        public uint LanRomNumber;

        /// <summary>
        /// State of login enablement
        /// </summary>
        public bool IsEnabled;

        /// <summary>
        /// Enables PPA working with connection
        /// </summary>
        public bool IsPpaEnabled;

        /// <summary>
        /// Enables Auto-Install working with connection
        /// </summary>
        public bool IsAutoInstallEnabled;

    	/// <summary>
		/// New user's password (sets NULL for no-password login)
		/// using old mangling algorithm.
		/// </summary>
		/// <remarks>
		/// Here is a brief description of the mangling algorithm:
		/// The result is XOR'ed with the script added to all the letters in the password string.
		/// In other words, each letter has unique mask to mangle it.
		/// Additional filters to the mangling algorithm:
		/// 1. If the result is less than 32, add 32.
		/// 2. If result is equal 44 ("," takes effect) add 1.
		/// 3. No ASCII character more than 127 is left in the string.
		/// 4. No null character is left in the string (if results is null, set it to 32).
		/// </remarks>
        public byte[] Password;

        /// <summary>
        /// Defines does login use password or not.
        /// </summary>
        public bool NoPassword;
    }
}
