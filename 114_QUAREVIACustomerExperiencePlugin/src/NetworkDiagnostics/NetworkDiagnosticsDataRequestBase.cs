/*
 * Base class for data requests that run a list of console diagnostic actions and return their
 * reports. Each request clears the list, checks the configuration type and lets the subclass fill
 * the list, usually through AddNetworkDiagnosticActions, which calls CreateNetworkDiagnosticAction
 * once per address. Each action then runs with the configuration's timeout. Successful reports are
 * returned under the request's name. A failing action becomes an error data element, so it does
 * not stop the actions after it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public abstract class NetworkDiagnosticsDataRequestBase : DataRequest
	{
		/// <summary>
		/// Instance state that is rebuilt on every request and filled by subclasses only through
		/// AddNetworkDiagnosticActions.
		/// </summary>
		private readonly List<NetworkDiagnosticAction> _networkDiagnosticActions;

		protected abstract void CreateNetworkDiagnosticActions(object configuration);
		protected abstract NetworkDiagnosticAction CreateNetworkDiagnosticAction(string address);

		public NetworkDiagnosticsDataRequestBase(int id, string name, Type configurationType) : 
			base(id, name, configurationType)
		{
			_networkDiagnosticActions = new List<NetworkDiagnosticAction>();
		}

		protected IEnumerable<NetworkDiagnosticAction> NetworkDiagnosticActions
		{
			get { return _networkDiagnosticActions; }
		}

		protected override IEnumerable<KeyValuePair<string, object>> DefaultDataRequestHandler(DataRequestData dataRequestData)
		{
            QUAREVIAUtils.VerifyArgumentNotNull(dataRequestData, "dataRequestData");
			var dataItems = new List<KeyValuePair<string, object>>();
			// Cleared first so that actions from a previous request are not run again.
			_networkDiagnosticActions.Clear();

			var configuration = dataRequestData.Configuration as NetworkDiagnosticsDataRequestConfigurationBase;
			QUAREVIAUtils.VerifyNotNull(configuration, "Data request configuration type is wrong: {0}", dataRequestData.Configuration.GetType());
			// The subclass receives the raw configuration object and must cast it itself.
			CreateNetworkDiagnosticActions(dataRequestData.Configuration);
			
			foreach (NetworkDiagnosticAction networkDiagnosticAction in NetworkDiagnosticActions)
			{
				try
				{
					networkDiagnosticAction.Perform(configuration.DiagnosticActionTimeout);
					// Every successful report uses the same key, Name, so the returned list can
					// hold several pairs with that key.
					dataItems.Add(new KeyValuePair<string, object>(Name, networkDiagnosticAction.Result));
				}
				catch (Exception exception)
				{
					Log.Warn(exception, "Failed to execute the following command: '{0}'", networkDiagnosticAction);

					// The message ends with the action's Result, which holds partial output or the
					// placeholder text if Perform failed before building a report.
					var exceptionMessage = new StringBuilder(String.Format("Command '{0}' failed:", networkDiagnosticAction));
					exceptionMessage.AppendLine().AppendLine(exception.Message)
                        .AppendLine().AppendLine(networkDiagnosticAction.Result);

                    var dataElement = BaseAgentPlugin.CreateDataRequestErrorDataElement(dataRequestData, exceptionMessage.ToString());
					dataItems.Add(new KeyValuePair<string, object>(dataElement.Name, dataElement.Value));
				}
			}

			return dataItems;
		}

		/// <summary>
		/// Actions are added in the order of the addresses; an empty call adds nothing.
		/// </summary>
		protected void AddNetworkDiagnosticActions(params string[] addresses)
		{
			foreach (var address in addresses)
				_networkDiagnosticActions.Add(CreateNetworkDiagnosticAction(address));
		}
	}
}
