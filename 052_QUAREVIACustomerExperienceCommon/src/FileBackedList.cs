/*
 * A BindingList that mirrors its contents to a file. The constructor reloads the file if it
 * exists, and every list-change notification rewrites the whole file with DataContractSerializer.
 * Read and write failures are logged and swallowed, so the list keeps working in memory when the
 * file cannot be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	public sealed class FileBackedList<T> : BindingList<T>
	{
		#region Properties
		public string BackupFilePath { get; private set; }
		#endregion

		#region Constructors
		public FileBackedList(string backupFilePath) : base()
		{
			this.BackupFilePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(backupFilePath, "backupFilePath");

			if (File.Exists(this.BackupFilePath))
			{
				this.restoreBackupFromFile();
			}
		}
		#endregion

		#region Methods
		private void backupToFile()
		{
			try
			{
				// File.Create truncates any previous backup. The items are copied into a List<T>
				// so that the serialized type matches the one read back during restore.
				using (FileStream stream = File.Create(this.BackupFilePath))
				{
					DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>));
					serializer.WriteObject(stream, new List<T>(this.Items));
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Failed to back up items to the file.");
			}
		}

		private void restoreBackupFromFile()
		{
			try
			{
				using (FileStream stream = File.OpenRead(this.BackupFilePath))
				{
					DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>));
					// Items are added to the inner list directly, which skips BindingList
					// notifications, so restoring does not trigger a write back to the same file.
					foreach (T item in (IList<T>)serializer.ReadObject(stream))
						this.Items.Add(item);
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Failed to restore items from the back up file: {0}.", BackupFilePath);
			}
		}

		public T[] ToArray()
		{
			T[] array = new T[this.Count];
			this.CopyTo(array, 0);
			return array;
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Runs after subscribers are notified. Each add, remove or item change costs one full
		/// rewrite of the file.
		/// </summary>
		protected override void OnListChanged(ListChangedEventArgs e)
		{
			base.OnListChanged(e);

			this.backupToFile();
		}
		#endregion
	}
}
