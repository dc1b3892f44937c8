using System;
using System.Security.Cryptography;
using System.Text;

namespace QUAREVIA.IM.Service.Login
{
	/// <summary>
	/// This class contains various mehods for computing hash values required during login procedure
	/// </summary>
	public static class HashUtility
	{
		private static readonly HashAlgorithm _hashAlgorithm = new SHA1Managed();
		private static readonly string _salt = @"SALT_PLACEHOLDER";

		/// <summary>
		/// This method computes a SHA-1 hash of the speciifed string.
		/// </summary>
		/// <param name="str">String to compute hash for</param>
		/// <returns>Hash value encoded as Base64 string</returns>
		public static string GenerateHash(string str)
		{
			if (str == null)
				throw new ArgumentNullException(@"str");

			// The salt is appended before encoding, and Encoding.Unicode gives UTF-16 bytes;
			// changing either the order or the encoding changes every hash produced.
			byte[] data = Encoding.Unicode.GetBytes(str + _salt);
			return Convert.ToBase64String(_hashAlgorithm.ComputeHash(data));
		}
	}
}
