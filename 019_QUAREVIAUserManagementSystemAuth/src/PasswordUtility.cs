using System.Text;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    /// <summary>
    /// Provides methods for manipulation with passwords.
    /// </summary>
    public static class PasswordUtility
    {
        /// <summary>
        /// Mangles the given password using old mangling algorithm.
        /// </summary>
        /// <param name="password">Clear password to mangle.</param>
        /// <returns>Mangled representation of the clear password using old algorithm.</returns>
        public static string ManglePassword(string password)
        {
            // Output length equals input length. An empty password gives an empty string, and a
            // null password throws NullReferenceException.
            StringBuilder str = new StringBuilder(password.Length);
            for (int i = 0; i < password.Length; i++)
            {
                int n = password[i];
                // The key is 65 plus the index. For example, 'A' at index 0 gives 0, which the
                // next line lifts to 32, a space.
                n ^= 65 + i; // encode the byte.
                if (n < 32) n += 32;
                n &= 127; // only lower half is encoded
                if (n == 44) n += 1; // Exclude comma due to comma using to separate command parameters on the server side
                if (n == 0) n = 32;
                str.Append((char)n);
            }
            return str.ToString();
        }
    }
}
