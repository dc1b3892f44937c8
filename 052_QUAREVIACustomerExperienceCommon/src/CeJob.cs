namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>
    /// Specifies names of Customer Experience jobs.
    /// </summary>
    public enum CeJob
    {
        /// <summary>Sends e-mail to assigned users (logon or other action problem notification)</summary>
        MailSender,

        /// <summary>Fetches accounts from QUAREVIA IC AMS</summary>
        AccountsSynchronizer,

        /// <summary>Parses uploaded to CE Center support ZIP files.</summary>
        UploadedFilesImport,

        /// <summary>Does Db cleanup and Cameras expiration.</summary>
        DbCleanup,

        /// <summary>Post-processing of collected data</summary>
        CollectedDataPostProcessing,

        /// <summary>Monitors agent activity and updates state in DB</summary>
        AgentActivityMonitor,

        /// <summary>Post-processing of collected crash dumps</summary>
        CrashDumpPostProcessing,

		/// <summary>Fetches data source instances from Monitoring System</summary>
		DsiSynchronizer,

        /// <summary>Executing of data mining algorhytms that can be configured by CE clients.</summary>
        DataMining,

        /// <summary>Synchronizing CQGenie conversatons' info stored in CE Center's database with the real ones.</summary>
        [System.Obsolete]
        CqgenieIntegrator,

        /// <summary>Post-processing of collected QUAREVIA IC preferences.</summary>
        ZallabexPreferencePostProcessing,

        /// <summary>Processing unfinished data requests.</summary>
        DataRequestPostProcessing,

        /// <summary>Manual crash dump parsing.</summary>
        ManualCrashDumpParsing,

        /// <summary>Post-processing of the collected crash dumps and feedbacks from Issue Reporter for iOS.</summary>
        IosNativeIssueReporterPostProcessing,

        /// <summary>Post-processing of the collected crash dumps and feedbacks from Issue Reporter for Wpfe Android.</summary>
        WpfeAndroidIssueReporterPostProcessing,

        /// <summary>Post-processing of the collected crash dumps and feedbacks from Issue Reporter for XL|TRADER.</summary>
        XLSTraderIssueReporterPostProcessing,
    }
}
