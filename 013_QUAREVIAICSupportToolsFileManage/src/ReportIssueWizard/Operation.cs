namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	/// <summary>
	/// The operation whose result the final page of a wizard shows.
	/// </summary>
	public enum Operation
	{
		ReportIssue,
		ExportSettings,
		ImportSettings
	}
}
