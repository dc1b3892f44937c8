/*
 * Holds process-wide paths for the pac updater and the temporary files to delete on exit.
 * Initialize must run before any path property is read, otherwise verifyInitialized fails. It
 * resolves each path once, and later calls do nothing. Deinitialize deletes every registered
 * temporary file that still exists.
 */
using System;
using System.IO;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	public static class PacUpdaterContext
	{
		#region Private Fields

		private static readonly string _basePath = AppDomain.CurrentDomain.BaseDirectory;
		private static readonly CaseInsensitiveStringSet _temporaryFiles = new CaseInsensitiveStringSet();

		private static bool _isInitialized;
		private static string _pacUpdaterLogPath;
		private static string _privatePath;
		private static string _tempPath;
		private static string _pacQueuePath;

		#endregion

		#region Public Properties

		/// <summary>Gets log file path.</summary>
		public static string PacUpdaterLogPath
		{
			get
			{
				verifyInitialized();
				return _pacUpdaterLogPath;
			}
		}

		/// <summary>Gets 'private' directory path.</summary>
		public static string PrivatePath
		{
			get
			{
				verifyInitialized();
				return _privatePath;
			}
		}

		/// <summary>Gets 'temp' directory path.</summary>
		public static string TempPath
		{
			get
			{
				verifyInitialized();
				return _tempPath;
			}
		}

		/// <summary>Gets pac queue folder path.</summary>
		public static string PacQueuePath
		{
			get
			{
				verifyInitialized();
				return _pacQueuePath;
			}
		}

		#endregion

		#region Public Methods
		public static void Initialize()
		{
			if (!_isInitialized)
			{
				// Log and temp paths fall back to local defaults. The private and queue paths have
				// no fallback, so their failures propagate out of Initialize and leave it
				// uninitialized.
				_pacUpdaterLogPath = getPacUpdaterLogPath();
				_privatePath = getPrivatePath();
				_tempPath = getTempPath();
				_pacQueuePath = ICUtil.GetZallabexPacImportQueuePath();
				_isInitialized = true;
			}
		}

		public static void Deinitialize()
		{
			clearTemporaryFiles();
		}

		public static void RegisterTemporaryFile(string filePath)
		{
			_temporaryFiles.Add(filePath);
		}
		#endregion

		#region Private Methods

		private static void verifyInitialized()
		{
			QUAREVIAUtils.Verify(_isInitialized, "Pac Updater context is not initialized.");
		}

		private static string getPacUpdaterLogPath()
		{
			try
			{
				return ICUtil.GetZallabexLogPath();
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to get '{0}' log directory of ZALLABEX. Local 'log' dir will be used.", "log");
				return Path.Combine(_basePath, "log");
			}
		}

		private static string getPrivatePath()
		{
			return ZallabexPathFinder.GetRegistryValue("private");
		}

		private static string getTempPath()
		{
			// Get temp directory from ZALLABEX. If it failed, use TEMP path.
			try
			{
				return ICUtil.GetZallabexTempPath();
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to get ZALLABEX temp path.");
				// The fallback is a new GUID-named folder under the system temp directory,
				// different on every run, and it is not created here.
				return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			}
		}

		private static void clearTemporaryFiles()
		{
			// Files already moved into the pac queue no longer exist at their temp path, so
			// File.Exists skips them; a file that cannot be deleted is only logged at debug level.
			foreach (var filePath in _temporaryFiles)
			{
				try
				{
					if (File.Exists(filePath))
					{
						File.Delete(filePath);
					}
				}
				catch (Exception ex)
				{
					Log.Debug(ex, "Failed to delete temporary file: {0}.", filePath);
				}
			}
			_temporaryFiles.Clear();
		}
		#endregion
	}
}
