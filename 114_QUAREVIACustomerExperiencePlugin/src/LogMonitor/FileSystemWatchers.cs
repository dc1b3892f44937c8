/*
 * Keeps one FileSystemWatcher per directory and passes its file created or changed notifications
 * to the handlers subscribed for that directory. Repeated notifications are dropped when the
 * file's last-write time has moved by 50 ms or less. Subscribe creates the watcher if needed and
 * then adds the handler to that directory's combined delegate. Each event looks up the handlers by
 * the watcher's path, compares timestamps and invokes the handlers outside the lock. All three
 * dictionaries are shared static state guarded by _syncObject, and Clear disposes every watcher
 * and empties all three dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.LogMonitor
{
	internal static class FileSystemWatchers
	{
		private static readonly object _syncObject = new object();

		/// <summary>
		/// Handlers run only when the new last-write time is more than this much later than the one
		/// recorded for the file. For example, a file recorded at t is suppressed if the new time
		/// is t+40 ms and passed on if it is t+60 ms.
		/// </summary>
		private static readonly TimeSpan FILE_TIMESTAMP_DELTA = TimeSpan.FromMilliseconds(50);
		/// <summary>
		/// Keys are compared case-insensitively, so two spellings of a path that differ only in
		/// letter case share one watcher.
		/// </summary>
		private static readonly Dictionary<string, FileSystemWatcher> _fileSystemWatchers =
			new Dictionary<string, FileSystemWatcher>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// One combined multicast delegate per directory, keyed the same way as the watchers.
		/// </summary>
		private static readonly Dictionary<string, EventHandler<FileSystemEventArgs>> _fileCreatedOrChangedEventHandlers =
			new Dictionary<string, EventHandler<FileSystemEventArgs>>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Holds the last-write UTC time seen in an event for each file's full path, which is used
		/// to drop near-duplicate notifications.
		/// </summary>
		private static readonly Dictionary<string, DateTime> _fileTimestamps =
			new Dictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// The handler is added only if a watcher exists or could be created; otherwise
		/// ensureWatcher has logged a warning and the handler is dropped. Subscribing the same
		/// handler twice adds it twice, so it runs twice per event.
		/// </summary>
		public static void Subscribe(FileSystemInfo directoryInfo, EventHandler<FileSystemEventArgs> eventHandler)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(directoryInfo, "directoryInfo");
			QUAREVIAUtils.VerifyArgumentNotNull(eventHandler, "eventHandler");

			lock (_syncObject)
			{
				if (ensureWatcher(directoryInfo.FullName))
					subscribe(directoryInfo.FullName, eventHandler);
			}
		}

		/// <summary>
		/// Disposing stops further events; with handlers and timestamps also emptied, a later
		/// Subscribe starts from scratch.
		/// </summary>
		public static void Clear()
		{
			lock (_syncObject)
			{
				foreach (FileSystemWatcher fileSystemWatcher in _fileSystemWatchers.Values)
				{
					fileSystemWatcher.Dispose();
				}
				_fileSystemWatchers.Clear();
                _fileCreatedOrChangedEventHandlers.Clear();
                _fileTimestamps.Clear();				
			}
		}

		/// <summary>
		/// Returns true for an existing or newly created watcher. The watcher is stored only after
		/// setup succeeds, so a directory that failed here is tried again on the next Subscribe.
		/// The FileSystemWatcher constructor throws ArgumentException for an empty or nonexistent
		/// path.
		/// </summary>
		private static bool ensureWatcher(string directoryFullName)
		{
			try
			{
				FileSystemWatcher watcher;
				if (!_fileSystemWatchers.TryGetValue(directoryFullName, out watcher))
				{
					watcher = new FileSystemWatcher(directoryFullName);
					// Only last-write changes are reported, so attribute or name changes raise no
					// Changed events here.
					watcher.NotifyFilter = NotifyFilters.LastWrite;
					watcher.EnableRaisingEvents = true;
					watcher.Created += watcherCreated;
					watcher.Changed += watcherChanged;
					_fileSystemWatchers.Add(directoryFullName, watcher);
				}
				return true;
			}
			catch (ArgumentException e)
			{
				Log.Warn(e, "Failed to obtain FileSystemWatcher for directory '{0}'", directoryFullName);
				return false;
			}
		}

		/// <summary>
		/// TryGetValue leaves eventHandlers null when the directory has no entry, and null plus a
		/// handler is just that handler, so the first subscription needs no special case.
		/// </summary>
		private static void subscribe(string directoryFullName, EventHandler<FileSystemEventArgs> eventHandler)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(directoryFullName, "directoryFullName");
			QUAREVIAUtils.VerifyArgumentNotNull(eventHandler, "eventHandler");

			EventHandler<FileSystemEventArgs> eventHandlers;
			_fileCreatedOrChangedEventHandlers.TryGetValue(directoryFullName, out eventHandlers);
			eventHandlers += eventHandler;
			_fileCreatedOrChangedEventHandlers[directoryFullName] = eventHandlers;
		}

		private static void watcherCreated(object sender, FileSystemEventArgs e)
		{
			fileCreatedOrChanged(sender, e);
		}

		private static void watcherChanged(object sender, FileSystemEventArgs e)
		{
			fileCreatedOrChanged(sender, e);
		}

		/// <summary>
		/// Both watcher events funnel here. The recorded time is updated even when the event is
		/// suppressed. A file written again and again at gaps under 50 ms therefore stays
		/// suppressed, because each event is compared with the previous event, not with the last
		/// one passed on.
		/// </summary>
		private static void fileCreatedOrChanged(object sender, FileSystemEventArgs e)
		{
			try
			{
				var watcher = sender as FileSystemWatcher;
				QUAREVIAUtils.VerifyArgument(watcher != null, "sender must be of FileSystemWatcher type");

				EventHandler<FileSystemEventArgs> directoryEventHandler;
				bool invoke = false;
				lock (_syncObject)
				{
					// With no handlers for the watcher's path (for example after Clear), the event
					// is ignored and no timestamp is recorded.
					if (_fileCreatedOrChangedEventHandlers.TryGetValue(watcher.Path, out directoryEventHandler))
					{
						DateTime newTimestamp = File.GetLastWriteTimeUtc(e.FullPath);

						DateTime fileTimestamp;
						if (!_fileTimestamps.TryGetValue(e.FullPath, out fileTimestamp) ||
						    (newTimestamp - fileTimestamp) > FILE_TIMESTAMP_DELTA)
							invoke = true;

						_fileTimestamps[e.FullPath] = newTimestamp;
					}
				}
				// The handler is called after the lock is released, so a slow handler does not
				// hold up other events, Subscribe or Clear.
				if (invoke)
					// Invoke only when the file has been written open or when it was created.
					EventsHelper.InvokeEventHandler(directoryEventHandler, sender, e);
			}
			catch (Exception e2)
			{
				// Exceptions raised in this method, including a sender that is not a watcher, are
				// logged and not rethrown onto the watcher's event thread.
				Log.Warn(e2, "Log file create/change event handling failed.");
			}
		}
	}
}
