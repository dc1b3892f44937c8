/*
 * Holds the names shared across the support tools: process and file names, registry key names, and
 * quarevia.ini section and key names. It also has one method that builds the customer experience
 * registry root key from the branding company name. That method first makes sure the shared
 * BrandingHelper instance is initialized, so it can be called before any other branding setup.
 */
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Branding;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Contains name constants that are and/or can be used throughout QUAREVIA customer experience program.
	/// </summary>
	public static class ZallabexConstants
	{
		/// <summary>
		/// The list starts with MainProcessName and then adds two helper executables, giving three
		/// names. MainProcessName is a compile-time const, so it can be used here even though it is
		/// declared further down.
		/// </summary>
		public static readonly string[] AllProcessesNames = {
			MainProcessName,
			"logcln.exe",
			"cqgsp.exe"
		};

		public const string MainProcessName = "quarevia.exe";

		/// <summary>
		/// Name of the QUAREVIA settings file.
		/// </summary>
		public const string QuareviaIniFileName = "quarevia.ini";

		/// <summary>
		/// The same file name is also used as a registry key name; see
		/// RegistryQuareviaClntIniPathKeyName.
		/// </summary>
		public const string QuareviaClntIniFileName = "cqgclnt.ini";

		/// <summary>
		/// A sub path of the C:\ProgramData directory where agent's configuration files are located.
		/// </summary>
		public const string AgentConfigurationDirectory = "CustomerExperienceAgent";

		/// <summary>
		/// A sub path of the C:\ProgramData directory where ZALLABEX-related data is located.
		/// </summary>
		public const string ICSupportToolsDirectoryName = "ICSupportTools";

		/// <summary>
		/// This is a relative path with two segments: importpacs, then queue.
		/// </summary>
		public const string PacQueueDirectorySubPath = "importpacs\\queue";

		/// <summary>
		/// These names are looked up in the registry; each one selects a kind of directory path.
		/// </summary>
		public const string RegistryPrivatePathKeyName = "private";
		public const string RegistryPublicPathKeyName = "public";
		public const string RegistryLogPathKeyName = "log";
		public const string RegistryTempPathKeyName = "temp";
		public const string RegistryAppDataPathKeyName = "appdata";
		public const string RegistryInstallPathKeyName = "install";
		public const string RegistryQuareviaClntIniPathKeyName = "cqgclnt.ini";
		public const string RegistryBinPathKeyName = "bin";

		/// <summary>
		/// These are section names in quarevia.ini; the key names that follow are read within those
		/// sections.
		/// </summary>
		public const string QuareviaIniQuareviaInfoSectionName = "QUAREVIAInfo";
		public const string QuareviaIniClientSectionName = "Client";
		public const string QuareviaIniCQGUCtrlSectionName = "CQGUCtrl";
		public const string QuareviaIniDioSectionName = "DIO";
		public const string QuareviaIniCustomerExperienceSectionName = "CustomerExperience";
		public const string QuareviaIniCanEditCreatorDuringPacExportKeyName = "CanEditCreatorDuringPacExport";
		public const string QuareviaIniDataServerSectionName = "DataServer";
		public const string QuareviaIniPacUpdaterSectionName = "PacUpdater";
		public const string QuareviaIniSerialNumberKeyName = "SerialNumber";
		public const string QuareviaIniIdKeyName = "ID";
		public const string QuareviaIniAppInstanceName = "InstanceTag";
		public const string QuareviaIniLastImportPathNameKeyName = "LastImportPathName";
		public const string QuareviaIniLastExportPathNameKeyName = "LastExportPathName";
		/// <summary>
		/// These are registry names for per-product state, not ini keys.
		/// </summary>
		public const string RegistrySerialNumberKeyName = "ZallabexSerialNumber";
        public const string RegistryUserHasGivenPermissionKeyName = "UserHasGivenPermission";
		public const string RegistryZallabexLaunchCountKeyName = "ZallabexLaunchCount";
		public const string RegistrySuppressCrashReportDialogUntilDateKeyName = "SuppressCrashReportDialogUntilDate";

		/// <summary>
		/// A name of the window message that is used to exchange data between ZALLABEX products.
		/// </summary>
		public const string QuareviaIniIntertaskMessageKeyName = "WM_QUAREVIA_INTERTASK";

		/// <summary>
		/// This section and key are read from cqgclnt.ini, not from quarevia.ini.
		/// </summary>
		public const string QuareviaClntIniLoginClientSectionName = "LoginClient";
		public const string QuareviaClntIniQuareviaVersionKeyName = "QUAREVIAVersion";
		public const string QuareviaIniCurrentQuareviaVersionKeyName = "CurrentQUAREVIAVersion";
		public const string QuareviaIniDataServerVersionKeyName = "DataServerVersion";

		public const string QuareviaIniPacUpdaterEnabledKeyName = "Enabled";
		public const string QuareviaIniPacUpdaterFirstCheckDelayMinutesKeyName = "FirstCheckDelayMinutes";
		public const string QuareviaIniPacUpdaterCheckIntervalMinutesKeyName = "CheckIntervalMinutes";
		public const string QuareviaIniPacUpdaterPollingIntervalsKeyName = "PollingIntervals";
		public const string QuareviaIniPacUpdaterDisplayNotificationsKeyName = "DisplayNotifications";
		public const string QuareviaIniPacUpdaterLocationCountKeyName = "LocationCount";
		/// <summary>
		/// Format this with an index to get one key name, for example index 2 gives "Location2".
		/// LocationCount holds how many such keys there are.
		/// </summary>
		public const string QuareviaIniPacUpdaterLocationKeyNameFormat = "Location{0}";
		public const string QuareviaIniPacUpdaterDeleteFilesAfterImportKeyName = "DeleteFilesAfterImport";
		public const string QuareviaIniCrashReportDialogAllowedKeyName = "ShowCrashReportDialogWhenCeParticipationDeclined";

		/// <summary>
		/// The placeholder takes the branding company name. For example,
		/// "Software\QUAREVIA\CustomerExperience" when the company name is QUAREVIA.
		/// </summary>
		private const string ceRegistryRootKeyFormat = @"Software\{0}\CustomerExperience";
		/// <summary>
		/// Returns a relative key path with no hive. Callers open it under whichever hive they use.
		/// </summary>
		public static string GetCeRegistryRootKey()
		{
			// The Initialized check stops repeated calls from re-initializing the shared
			// singleton. Only the first call fixes the brand info and the ini accessor.
			if(!BrandingHelper.Instance.Initialized) {
				BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new IcSupportIniFileAccessor());
			}
			return string.Format(ceRegistryRootKeyFormat, BrandingHelper.Instance.CompanyName);
		}
	}
}
