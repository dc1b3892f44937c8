namespace QUAREVIA.ICSupportTools.CrashReporter.Properties
{
	/// <summary>
	/// The texts of the crash reporter's progress page.
	/// </summary>
	internal static class Resource
	{
		/// <summary>
		/// The progress message; {0} is the part text, empty when there is one part.
		/// </summary>
		internal static string ReportingCrashesFormat
		{
			get { return "Reporting crashes{0}. Please wait..."; }
		}

		/// <summary>
		/// The part text; {0} is the current part, {1} the number of parts.
		/// </summary>
		internal static string ReportingCrashesPartFormat
		{
			get { return " (part {0} of {1})"; }
		}
	}
}
