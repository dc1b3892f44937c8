/*
 * Agent component that runs tracert when incoming data elements match configured trigger rules.
 * FeedBackDataElementsAsync joins the elements by name to each rule's TriggerEvent and starts one
 * background task for each match. Each task expands macros in the target host and runs tracert
 * with the rule's options and timeout. It then reports the combined output as a data element named
 * by the rule, or reports an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Actions;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.TraceRoute
{
	[ComponentDescription(15, ComponentName, 
		PacConfigurationType = typeof(TraceRoutePacConfig))]
	public class TraceRouteImpl : BaseAgentPlugin
	{
		private const string ComponentName = "Trace Route";

		public override void Start(IAgentPluginConfiguration config)
		{
			base.Start(config);
		}

		public override void Stop()
		{
			base.Stop();
		}

		public override void FeedBackDataElementsAsync(IEnumerable<DataElement> elements)
		{
			base.FeedBackDataElementsAsync(elements);

			var config = (TraceRoutePacConfig)Configuration;

			// This is an inner join: a rule runs once for each matching element, so two elements
			// with the same name start it twice, and elements that match no rule are ignored.
			elements.Join(config.Rules, x => x.Name, y => y.TriggerEvent, (a, b) => b)
				.ToList()
				.ForEach(executeTraceRouteAsync)
				;
		}

		private void executeTraceRouteAsync(TraceRouteTriggerRule ruleToExecute)
		{
			// Nothing waits on the task, so failures are reported only by the try/catch inside
			// executeTraceRoute.
			Task.Factory.StartNew(() => executeTraceRoute(ruleToExecute));
		}

		private void executeTraceRoute(TraceRouteTriggerRule ruleToExecute)
		{
			try
			{
				string expandToHost = new CustExpMacroInterpreter().EvaluateString(ruleToExecute.TargetHost);
				// Options come before the host; for example, options "-h 10" and host "example"
				// give "-h 10 example". Null options format as an empty string.
				string args = string.Format("{0} {1}", ruleToExecute.AdditionalOptions, expandToHost);
				var consoleProcess = new ConsoleProcess("tracert.exe", args);
				var consoleProcessResult = consoleProcess.Execute(ruleToExecute.Timeout);
				string stdOutput = consoleProcessResult.StandardOutput.Trim();
				string stdError = consoleProcessResult.StandardError.Trim();

				var resultMessage = new StringBuilder();
				resultMessage.AppendLine(string.Format("Result of tracert {0}", args));
				if (!string.IsNullOrEmpty(stdOutput))
				{
					resultMessage.AppendLine().AppendLine(stdOutput);
				}

				if (!string.IsNullOrEmpty(stdError))
				{
					resultMessage.AppendLine().AppendLine("ERROR:").Append(stdError);
				}
				var resultMessageStr = resultMessage.ToString();
				// Output is published only on success. Otherwise the process's own exception, or a
				// new ConsoleProcessException, is thrown and caught below, so both failure paths
				// end in OnErrorCaptured.
				if (consoleProcessResult.Success)
				{
					var capturedElement = CreateDataElement(ruleToExecute.OutputElementName, resultMessageStr);
					OnDataCaptured(capturedElement);
				}
				else if (consoleProcessResult.Exception != null)
				{
					throw consoleProcessResult.Exception;
				}
				else
				{
					throw new ConsoleProcessException(string.Format("Process [{0}] failed. Result [{1}].", consoleProcess, resultMessageStr));
				}
			}
			catch (Exception exception)
			{
				OnErrorCaptured(exception, "Failed to trace route to host");
			}
		}
	}
}
