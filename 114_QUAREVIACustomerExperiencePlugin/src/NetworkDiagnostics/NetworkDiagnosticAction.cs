/*
 * Runs one console command with a timeout and keeps a text report of its output, available before
 * or after a failure.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public class NetworkDiagnosticAction
	{
		private readonly string _arguments;
		private readonly string _executableFileName;

		/// <summary>
		/// Stays at this placeholder until Perform gets far enough to build a report, for example
		/// if Execute itself throws.
		/// </summary>
		private string _result = "No results!";

		public NetworkDiagnosticAction(string executableFileName, string arguments)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(arguments, "arguments");
			QUAREVIAUtils.VerifyArgumentNotNull(executableFileName, "executableFileName");

			_arguments = arguments;
			_executableFileName = executableFileName;
		}

		/// <summary>
		/// The report is built before success is checked, so Result holds the command's output even
		/// when Perform throws. For example, stdout "abc" with empty stderr gives the header line,
		/// a blank line and "abc".
		/// </summary>
		public void Perform(TimeSpan timeout)
		{
			var process = new ConsoleProcess(_executableFileName, _arguments);
			ConsoleProcessResult processResult = process.Execute(timeout);
			string stdout = processResult.StandardOutput.Trim();
			string stderr = processResult.StandardError.Trim();

			var sb = new StringBuilder();
			sb.AppendLine(String.Format("Result of execution '{0}'", this));
			if (!String.IsNullOrEmpty(stdout))
				sb.AppendLine().AppendLine(stdout);
			if (!String.IsNullOrEmpty(stderr))
				sb.AppendLine().AppendLine("ERROR:").Append(stderr);
			_result = sb.ToString();

			// Rethrows the process's own exception when one was captured, and otherwise throws a
			// generic ConsoleProcessException naming the process.
			if (!processResult.Success)
			{
				if (processResult.Exception == null)
					throw new ConsoleProcessException(String.Format("Process '{0}' failed", process));

				throw processResult.Exception;
			}
		}

		public string Result
		{
			get { return _result; }
		}

		#region Overrides of Object
		/// <summary>
		/// Trim removes the trailing space left when the argument string is empty.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0} {1}", _executableFileName, _arguments).Trim();
		}
		#endregion
	}
}
