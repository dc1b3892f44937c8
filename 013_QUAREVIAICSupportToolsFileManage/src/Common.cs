/*
 * Enums shared across the file manager: backup wizard commands, archive delivery methods, exporter
 * progress milestones and the kind of data collected.
 */
namespace QUAREVIA.ICSupportTools.FileManager
{
	public enum BackupCommand
	{
		Backup,
		Restore,
		Export,
		Import
	}

	public enum DeliveryMethod
	{
		TransferToCE = 0,
		SaveOnLocalDisk = 1,
	}

	internal enum FileExporterMilestone
	{
		/// <summary>
		/// Milestones rise in value, from Start at 0 to FilesCompressed at 100.
		/// </summary>
		Start = 0,
		ComObjectsCollected = 60,
		FilesScanned = 70,
		FilesCompressed = 100
	}

	internal enum CollectedDataKind
	{
		LogsOnly,
		LogsAndSettings,
	}
}
