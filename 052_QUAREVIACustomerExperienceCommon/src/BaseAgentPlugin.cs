using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents base external component class.
	/// </summary>
	public abstract class BaseAgentPlugin : BaseComponent
	{
		#region Public interfaces
		/// <summary>
		/// Registered plugged-in data request notification event.
		/// </summary>
		public event EventHandler<AgentPluginEventArgs> DataCaptured;

		/// <summary>
		/// Gets the type of identification.
		/// </summary>
		/// <value>The type of the collected data identification.</value>
		public virtual DataIdentificationKind CollectedDataIdentificationKind
		{
			get { return DataIdentificationKind.Identified; }
		}

		/// <summary>
		/// Starts this agent plugin with specified configuration.
		/// </summary>
		/// <param name="config">The configuration.</param>
		public virtual void Start(IAgentPluginConfiguration config)
		{
			config.VerifyArgumentNotNull("config");
			// The check compares exact runtime types, so a configuration derived from
			// PacConfigurationType is rejected. A plugin without a descriptor has a null
			// PacConfigurationType and accepts no configuration.
			QUAREVIAUtils.Verify(config.GetType() == PacConfigurationType, "Plug-in PAC configuration must be of type {0}.", PacConfigurationType);

			_isRunning = true;
			_config = config;
		}

		/// <summary>
		/// Stops current plugin.
		/// </summary>
		/// <remarks>
		/// By default plugins are stopped immediately. This is okay for most scenarios. There are a few cases when a plugin
		/// needs to process some left-over activity even though its original work has been completed successfully. In this case
		/// such a plugin has to override this method and stop its execution pass in graceful way from here.
		/// </remarks>
		public virtual void Stop()
		{
			// The base stop only clears the running flag and does not wait for work in progress,
			// which sees the stop only through IsRunning.
			StopImmediately();
		}

		/// <summary>
		/// Gets the registered data requests.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<DataRequest> GetRegisteredDataRequests()
		{
			// This hands out the internal list itself, so callers see later registrations.
			return _dataRequests;
		}

		/// <summary>
		/// Gets the data request.
		/// </summary>
		/// <param name="dataRequestID">The data request ID.</param>
		public DataRequest GetDataRequest(int dataRequestID)
		{
			// Returns null when no request with this ID is registered.
			return _dataRequests.Find(new DataRequestByIdFinder(dataRequestID).FindPredicate);
		}

		/// <summary>
		/// Executes the data request.
		/// </summary>
		public void ExecuteDataRequest(Metadata.DataRequestData requestData)
		{
			requestData.VerifyArgumentNotNull("requestData");

			// The request is resolved through the component register by plugin type, not from this
			// instance's list. An unknown type or ID throws here.
			var dataRequest = GetDataRequest(requestData.PluginType, requestData.RequestID);
			var data = dataRequest.Execute(requestData);

			var dataElements = new List<DataElement>();
			foreach (var kvp in data)
			{
				// Each result key becomes the element name, qualified by the request name.
				dataElements.Add(CreateDataRequestDataElement(requestData, kvp.Key, kvp.Value));
			}

			// An empty result still produces an INFO element, so every executed request reports
			// something.
			if (dataElements.Count > 0)
			{
				OnDataCaptured(dataElements);
			}
			else
			{
				const string message = "Data request executed successfully but did not find any data to collect according to specified configuration.";
				DataElement infoElement = CreateDataRequestInfoDataElement(requestData, message);
				OnDataCaptured(infoElement);
			}
		}

		/// <summary>
		/// Stop current plugin.
		/// </summary>
		internal void StopImmediately()
		{
			_isRunning = false;
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseAgentPlugin"/> class.
		/// </summary>
		protected BaseAgentPlugin()
		{
		}

		/// <summary>
		/// Called when [data captured].
		/// </summary>
		/// <param name="dataElement">The data element.</param>
		protected void OnDataCaptured(DataElement dataElement)
		{
			dataElement.VerifyArgumentNotNull("dataElement");

			OnDataCaptured(new[] { dataElement });
		}

		/// <summary>
		/// Called when [error captured].
		/// </summary>
		/// <param name="errorMessageFormat">The error message format.</param>
		/// <param name="args">The args.</param>
		protected void OnErrorCaptured(string errorMessageFormat, params object[] args)
		{
			// Passing null for the error makes the message the formatted text alone, with no
			// exception message appended.
			OnErrorCaptured(null, errorMessageFormat, args);
		}

		/// <summary>
		/// Called when [error captured].
		/// </summary>
		/// <param name="error">The error.</param>
		/// <param name="errorMessageFormat">The error message format.</param>
		/// <param name="args">The args.</param>
		protected void OnErrorCaptured(Exception error, string errorMessageFormat, params object[] args)
		{
			// Failures while building or raising the error element are logged here instead of
			// propagated.
			try
			{
				OnDataCaptured(CreateErrorDataElement(error, errorMessageFormat, args));
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Failed to capture value with component name {0} and report error value.", Configuration.Name);
			}
		}

		/// <summary>
		/// Called when [data captured].
		/// </summary>
		/// <param name="dataElements">The data elements.</param>
		protected void OnDataCaptured(IEnumerable<DataElement> dataElements)
		{
			dataElements.VerifyArgumentNotNull("dataElements");
			// An empty sequence raises no event.
			if (!dataElements.IsEmpty())
			{
				DataCaptured.InvokeEventHandler(this, new AgentPluginEventArgs(dataElements));
			}
		}

		/// <summary>
		/// Gets the current plugin configuration.
		/// </summary>
		protected IAgentPluginConfiguration Configuration
		{
			get { return _config; }
		}

		/// <summary>
		/// Gets the data element source which corresponds to current plugin.
		/// </summary>
		protected DataElementSource DataElementSource
		{
			// A new source is built on every read from the current configuration. Before Start the
			// configuration is null and this throws.
			get { return new DataElementSource(_config.ID, DataElementSourceKind.AgentPluginCaptureElement); }
		}

		/// <summary>
		/// Registers the data request.
		/// </summary>
		/// <param name="dataRequest">The data request.</param>
		protected void RegisterDataRequest(DataRequest dataRequest)
		{
			dataRequest.VerifyArgumentNotNull("dataRequest");

			// Request IDs must be unique within a plugin. A duplicate fails verification and
			// leaves the list unchanged.
			QUAREVIAUtils.Verify(_dataRequests.Find(new DataRequestByIdFinder(dataRequest.ID).FindPredicate) == null,
				"Data request with ID={0} already registered in agent plug-in '{1}'.", dataRequest.ID, Name);

			_dataRequests.Add(dataRequest);
		}

		/// <summary>
		/// Get data request for <paramref name="pluginType">agent plugin</paramref> and <paramref name="requestID">request ID</paramref>
		/// </summary>
		/// <param name="pluginType"></param>
		/// <param name="requestID"></param>
		/// <returns></returns>
		public static DataRequest GetDataRequest(Type pluginType, int requestID)
		{
			DataRequest dataRequest;
			// Throws when the plugin type is not a registered agent component or has no request
			// with this ID.
			QUAREVIAUtils.Verify(TryGetDataRequest(pluginType, requestID, out dataRequest), 
				"Request with ID='{0}' not found in agent plug-in '{1}'.", requestID, pluginType.Name);
			return dataRequest;
		}

		/// <summary>
		/// Tries get data requests for <paramref name="pluginType">agent plugin</paramref> and <paramref name="requestID">request ID</paramref>
		/// </summary>
		/// <param name="pluginType"></param>
		/// <param name="requestID"></param>
		/// <param name="dataRequest"></param>
		/// <returns></returns>
		public static bool TryGetDataRequest(Type pluginType, int requestID, out DataRequest dataRequest)
		{
			// Null for types without a descriptor, in which case the method returns false.
			var agentComponent = ComponentRegister.GetAgentComponent(pluginType);
			dataRequest = null;
			if (agentComponent != null)
			{
				dataRequest = agentComponent.GetDataRequest(requestID);
			}
			return dataRequest != null;
		}

		/// <summary>
		/// Creates <see cref="DataElement">data element</see> with specified <paramref name="dataElementName">name</paramref>
		/// and <paramref name="dataElementValue">value</paramref>.
		/// </summary>
		/// <param name="dataElementName"></param>
		/// <param name="dataElementValue"></param>
		/// <returns></returns>
		public DataElement CreateDataElement(string dataElementName, object dataElementValue)
		{
			dataElementName.VerifyArgumentNotNullOrEmpty("dataElementName");
			// Element attributes come from the plugin configuration, so this needs Start to have
			// run.
			return new DataElement(dataElementName, dataElementValue, DataElementSource, DateTimeOffset.Now, Configuration.Attributes);
		}

		/// <summary>
		/// Creates the data request info data element.
		/// </summary>
		/// <param name="requestData">The request data.</param>
		/// <param name="message">The error message.</param>
		public DataElement CreateDataRequestInfoDataElement(Metadata.DataRequestData requestData, string message)
		{
			var source = new DataElementSource(requestData.ID, DataElementSourceKind.DataRequest);
			// INFO elements use the auxiliary attributes, which add MultipleValues to Store and
			// NonInput.
			return new DataElement(AuxiliaryInfoDataElementName, message, source, DateTimeOffset.Now, AuxiliaryDataElementAttributes);
		}

		/// <summary>
		/// Creates an error <see cref="DataElement">data element</see> with a specified error message <paramref name="errorMessageFormat">format</paramref>
		/// and its <paramref name="args">arguments</paramref>.
		/// </summary>
		///<param name="errorMessageFormat"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public DataElement CreateErrorDataElement(string errorMessageFormat, params object[] args)
		{
			// The text always goes through String.Format, so literal braces in the format must be
			// doubled even when no arguments are passed.
			return CreateErrorDataElement(DataElementSource, String.Format(errorMessageFormat, args));
		}

		/// <summary>
		/// Creates an error <see cref="DataElement">data element</see> with a specified <paramref name="error">exception</paramref>,
		/// error message <paramref name="errorMessageFormat">format</paramref>
		/// and its <paramref name="args">arguments</paramref>.
		/// </summary>
		/// <param name="error"></param>
		/// <param name="errorMessageFormat"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public DataElement CreateErrorDataElement(Exception error, string errorMessageFormat, params object[] args)
		{
			var messageBuilder = new StringBuilder(String.Format(errorMessageFormat, args));
			if (error != null)
			{
				// Example: format "Copy of {0} failed.", argument "a.log" and exception message
				// "Access denied." give "Copy of a.log failed. Error: Access denied."
				messageBuilder.Append(String.Format(" Error: {0}", error.Message));
			}
			return CreateErrorDataElement(DataElementSource, messageBuilder.ToString());
		}

		/// <summary>
		/// Creates <see cref="DataElement">data element</see> from specified <paramref name="requestData">data</paramref>,
		/// <paramref name="dataElementName">name</paramref> and <paramref name="dataElementValue">value</paramref>.
		/// </summary>
		/// <param name="requestData"></param>
		/// <param name="dataElementName"></param>
		/// <param name="dataElementValue"></param>
		/// <returns></returns>
		public static DataElement CreateDataRequestDataElement(Metadata.DataRequestData requestData,
			string dataElementName, object dataElementValue)
		{
			requestData.VerifyArgumentNotNull("requestData");
			dataElementName.VerifyArgumentNotNullOrEmpty("dataElementName");

			var source = new DataElementSource(requestData.ID, DataElementSourceKind.DataRequest);
			// Example: request name "Files" and element name "Size" give "[Files].Size".
			var fullyQualifiedName = String.Format("[{0}].{1}", requestData.RequestName, dataElementName);
			return new DataElement(fullyQualifiedName, dataElementValue, source, DateTimeOffset.Now, DataElementAttributes.Store | DataElementAttributes.NonInput);
		}

		/// <summary>
		/// Creates the data request error data element.
		/// </summary>
		/// <param name="requestData">The request data.</param>
		/// <param name="errorMessage">The error message.</param>
		public static DataElement CreateDataRequestErrorDataElement(Metadata.DataRequestData requestData, string errorMessage)
		{
			requestData.VerifyArgumentNotNull("requestData");

			var source = new DataElementSource(requestData.ID, DataElementSourceKind.DataRequest);
			// Unlike BaseComponent.CreateErrorDataElement, this ERROR element carries Store and
			// NonInput without MultipleValues.
			return new DataElement(AuxiliaryErrorDataElementName, errorMessage, source, DateTimeOffset.Now, DataElementAttributes.Store | DataElementAttributes.NonInput);
		}
		#endregion

		#region Private members
		/// <summary>
		/// DataRequestByIdFinder
		/// </summary>
		private class DataRequestByIdFinder
		{
			private readonly int _id;

			/// <summary>
			/// Initializes a new instance of the <see cref="DataRequestByIdFinder"/> class.
			/// </summary>
			public DataRequestByIdFinder(int id)
			{
				_id = id;
			}

			/// <summary>
			/// Finds the predicate.
			/// </summary>
			/// <param name="dataRequest">The data request.</param>
			public bool FindPredicate(DataRequest dataRequest)
			{
				// Null entries in the list never match.
				return dataRequest != null && dataRequest.ID == _id;
			}
		}

		/// <summary>
		/// Volatile so that a Stop on another thread is seen by threads reading IsRunning without
		/// locking.
		/// </summary>
		private volatile bool _isRunning;
		private IAgentPluginConfiguration _config;
		private readonly List<DataRequest> _dataRequests = new List<DataRequest>();

		/// <summary>
		/// Gets a value indicating whether this instance is running.
		/// </summary>
		public bool IsRunning
		{
			// Also false once the runtime has begun shutting down, even if Stop was never called.
			get { return _isRunning && !Environment.HasShutdownStarted; }
		}

		/// <summary>
		/// Allows the plugin to process the captured data elements directly.
		/// </summary>
		/// <param name="elements"></param>
		public virtual void FeedBackDataElementsAsync(IEnumerable<DataElement> elements)
		{
			//default implementation does nothing
		}
		#endregion
	}
}
