namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	/// <summary>
	/// What the report-issue wizard is opened for: reporting an issue (no command line argument)
	/// or collecting the logs (/l).
	/// </summary>
	public enum IssueReportCommand
	{
		ReportIssue,
		CollectLogs
	}
}
