using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;

using ICSharpCode.SharpZipLib.Zip;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Helpers shared by the customer experience agent, its launcher and its plug-ins: the account
	/// system the process runs for, type names and attributes, hashes and archives.
	/// </summary>
	public static class Util
	{
		/// <summary>
		/// Command line key (<c>AccountSystem=ZALLABEX</c>) the launching application gives to name
		/// the account system; the agent launcher passes its own arguments on to the agent.
		/// </summary>
		private const string AccountSystemArgumentName = "AccountSystem";

		/// <summary>
		/// Gets whether this is a production build; a debug build reports to the testing
		/// recipients and lets any data request be reset.
		/// </summary>
		public static bool ProductionMode
		{
			get
			{
#if DEBUG
				return false;
#else
				return true;
#endif
			}
		}

		/// <summary>
		/// Gets the account system named on the command line (<c>AccountSystem=name</c>, case
		/// ignored). Without one the process was not started by the QUAREVIA IC application (e.g.
		/// it runs as a service), which is the <see cref="AccountSystem.FQDN"/> account system.
		/// </summary>
		/// <exception cref="VerifyException">The name is not an account system.</exception>
		public static AccountSystem GetAgentAccountSystemFromCommandLine()
		{
			string name = null;
			if (!EnvironmentUtil.TryGetCommandLineArgumentValue(AccountSystemArgumentName, ref name, "="))
			{
				return AccountSystem.FQDN;
			}

			AccountSystem accountSystem = default(AccountSystem);
			QUAREVIAUtils.Verify(EnumUtil.TryParse(name, ref accountSystem, true) && Enum.IsDefined(typeof(AccountSystem), accountSystem),
				"Unknown account system on the command line: {0}.", name);
			return accountSystem;
		}

		/// <summary>
		/// Gets the string by which the customer experience center knows this client in the given
		/// account system: the serial number of the QUAREVIA IC installation for
		/// <see cref="AccountSystem.ZALLABEX"/>, the computer's fully qualified name for
		/// <see cref="AccountSystem.FQDN"/>.
		/// </summary>
		public static string GetClientCredentialString(AccountSystem accountSystem)
		{
			switch (accountSystem)
			{
				case AccountSystem.ZALLABEX:
					return ICUtil.GetSerialNumber();
				case AccountSystem.FQDN:
					return Dns.GetHostEntry(Dns.GetHostName()).HostName;
			}

			QUAREVIAUtils.Verify(false, "No client credential is defined for account system {0}.", accountSystem);
			return null;
		}

		/// <summary>
		/// Gets the attribute of the given type declared on <paramref name="type"/> itself, or null.
		/// </summary>
		public static T GetAttribute<T>(Type type)
			where T : Attribute
		{
			type.VerifyArgumentNotNull("type");
			object[] attributes = type.GetCustomAttributes(typeof(T), false);
			return attributes.Length == 0 ? null : (T)attributes[0];
		}

		/// <summary>
		/// Gets the type's full name with its assembly's simple name only (no version, culture or
		/// key), e.g. "A.B.Plugin, A.Plugins", so that <see cref="Type.GetType(string)"/> finds it
		/// in any version of that assembly.
		/// </summary>
		public static string GetNonstrictAssemblyQualifiedName(Type type)
		{
			type.VerifyArgumentNotNull("type");
			return string.Format("{0}, {1}", type.FullName, type.Assembly.GetName().Name);
		}

		/// <summary>
		/// Names the current thread unless it already has a name (a thread is named only once).
		/// </summary>
		/// <returns>Whether the thread got the name.</returns>
		public static bool TrySetCurrentThreadName(string name)
		{
			Thread thread = Thread.CurrentThread;
			if (thread.Name != null)
			{
				return thread.Name == name;
			}

			try
			{
				thread.Name = name;
				return true;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		/// <summary>
		/// Computes the MD5 hash of the stream's content from its current position, as upper-case
		/// hexadecimal digits.
		/// </summary>
		public static string ComputeMd5Hash(Stream stream)
		{
			stream.VerifyArgumentNotNull("stream");
			using (MD5 md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
			}
		}

		/// <summary>
		/// Computes the MD5 hash of a file (see <see cref="ComputeMd5Hash"/>); null when the file
		/// can't be read.
		/// </summary>
		public static string TryComputeMd5Hash(string filePath)
		{
			try
			{
				using (FileStream stream = File.OpenRead(filePath))
				{
					return ComputeMd5Hash(stream);
				}
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to compute hash of file '{0}'.", filePath);
				return null;
			}
		}

		/// <summary>
		/// Packs the files into a zip archive in memory. Each entry is named by its path relative
		/// to <paramref name="rootPath"/>; a file outside it by its file name.
		/// </summary>
		/// <returns>The archive's bytes.</returns>
		public static byte[] CompressFiles(IEnumerable<FileInfo> files, string rootPath)
		{
			files.VerifyArgumentNotNull("files");
			rootPath.VerifyArgumentNotNull("rootPath");

			using (var archive = new MemoryStream())
			{
				using (var zip = new ZipOutputStream(archive))
				{
					zip.IsStreamOwner = false;
					foreach (FileInfo file in files)
					{
						string entryName = DirectoryUtil.GetRelativePath(file.FullName, rootPath);
						if (Path.IsPathRooted(entryName))
						{
							entryName = file.Name;
						}

						zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(entryName)) { DateTime = file.LastWriteTime, Size = file.Length });
						using (FileStream source = file.OpenRead())
						{
							source.CopyTo(zip);
						}
						zip.CloseEntry();
					}
				}

				return archive.ToArray();
			}
		}
	}
}
