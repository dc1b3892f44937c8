using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Communication;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Metadata;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using static QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;

namespace QUAREVIA.Market.Client.ImsConnection
{
	/// <summary>
	/// Sends IMS requests and passes on IMS updates. Symbol searches and search conditions block
	/// the caller until a reply matched by request message ID arrives. The other requests go
	/// through per-type handlers with callbacks. Unsolicited updates, connection status and
	/// failover are raised as events.
	/// </summary>
	internal sealed class ImsDataAccess : Component, IImsDataAccess, ILoadableComponent
	{
		#region Constructors and disposal.
		/// <summary>Creates new instance of the component.</summary>
		/// <param name="configuration">Initialization parameters collection.</param>
		/// <param name="messageProcessor">Message processor to use.</param>
		/// <param name="unicaster">
		/// Unicaster to use for request/response enumeration (typically from DataBlock component).
		/// </param>
		public ImsDataAccess(IInstanceConfiguration configuration, IMessageProcessor messageProcessor, IUnicaster unicaster)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");
			QUAREVIAUtils.VerifyArgumentNotNull(messageProcessor, "messageProcessor");
			QUAREVIAUtils.VerifyArgumentNotNull(unicaster, "unicaster");

			// Register metadata messages.
			MessageRegistrator.RegisterMessages();

			// Register handlers for unsolicited IMS updates.
			_messageProcessor = messageProcessor;
			// Both response types share one handler, which completes a waiting performRequest call
			// by request message ID.
			_messageProcessor.RegisterMessageHandler<Response<SearchConditionsResponse>>(
					this, responseHandler<SearchConditionsResponse>);
			_messageProcessor.RegisterMessageHandler<Response<SymbolSearchResponse>>(
					this, responseHandler<SymbolSearchResponse>);
			_messageProcessor.RegisterMessageHandler<MetadataUpdate<MetadataContainer>>(
					this, metadataUpdateHandler);
			_messageProcessor.RegisterMessageHandler<InstrumentListItemUpdate>(
				this, instrumentListUpdateHandler);
			_messageProcessor.RegisterMessageHandler<OptionListMetadataUpdate>(
				this, optionListUpdateHandler);

			// Obtain communication channel to IMS.
			_unicaster = unicaster;
			// Connection quality and failover handlers are attached only when the unicaster
			// reports a new IMS channel.
			_unicaster.OnNewOutboundChannel += unicasterOnNewOutboundChannel;

			// Initialize other protocol handlers.
			const int imsCommandTimeoutDefaultSeconds = 30;
			// Defaults to 30 seconds. It bounds only the blocking performRequest calls; the
			// callback-based requests take their own timeout argument.
			int imsCommandTimeoutSeconds = configuration.GetOptionalArgument("ims-command-timeout-seconds",
				imsCommandTimeoutDefaultSeconds);
			_imsCommandTimeout = TimeSpan.FromSeconds(imsCommandTimeoutSeconds);

			_metadataHandler = new SplitMetadataMessageHandler(this, _messageProcessor);
			_batchResolutionHandler = new MessageHandler<BatchInstrumentResolutionRequest, BatchInstrumentResolutionResponse>(
				this, _messageProcessor);
			_dialectUserInterfaceResolutionHandler =
				new MessageHandler<DialectUserInterfaceRequest, DialectUserInterfaceResponse>(
					this, _messageProcessor);
			_marketStatusMetadataHandler =
				new MessageHandler<HeSrcMarketStatusMappingMetadataRequest, MetadataResponse>(
					this, _messageProcessor);
			_contributorMetadataHandler =
				new MessageHandler<ContributorMetadataRequest, MetadataResponse>(
					this, _messageProcessor);
			_dialectMetadataHandler =
				new MessageHandler<DialectMetadataRequest, MetadataResponse>(
					this, _messageProcessor);
			_marketDataTagHandler = new MessageHandler<MarketDataTagRequest, MarketDataTagResponse>(
					this, _messageProcessor);
			_instrumentListHandler = new MessageHandler<InstrumentListRequest, InstrumentListResponse>(
				this, _messageProcessor);
			_optionSeriesHandler = new MessageHandler<OptionListMetadataRequest, MetadataResponse>(
				this, _messageProcessor);
		}
		
		/// <summary>Releases acquired resources.</summary>
		/// <param name="isDisposing">Indicates whether method was called from Dispose().</param>
		protected override void Dispose(bool isDisposing)
		{
			// Repeated calls return early. _disposed is set only after base.Dispose, so an
			// exception during cleanup leaves it false.
			if (_disposed) return;
			try
			{
				if (isDisposing)
				{
					// Finish pending requests
					lock (_syncObject)
					{
						// Results are removed before each waiter is signalled. A woken
						// performRequest therefore fails its result check instead of returning a
						// value.
						foreach (KeyValuePair<uint, AutoResetEvent> kvp in _responseArrivedEvents)
						{
							_responseResults.Remove(kvp.Key);
							kvp.Value.Set();
						}
						_responseArrivedEvents.Clear();
					}
					// Remove event handlers, if configured.
					if (_messageProcessor != null) _messageProcessor.UnregisterMessageHandlers(this);
					// Detaching here keeps channel events from being wired to this disposed
					// instance.
					if (_unicaster != null) _unicaster.OnNewOutboundChannel -= unicasterOnNewOutboundChannel;
				}
			}
			finally
			{
				base.Dispose(isDisposing);
			}

			_disposed = true;
		}
		#endregion
		#region ILoadableComponent interface
		/// <summary>Implementation of IComponent.Load</summary>
		public void Load()
		{
		}

		/// <summary>Implementation of IComponent.Unload</summary>
		public void Unload()
		{
			// Load does nothing, so after Unload the handlers stay unregistered. This instance
			// stops receiving IMS messages.
			Dispose(true);
		}
		#endregion
		#region IDataAccess interface.

		#region Resolution methods
		public SearchConditionsResponse GetSearchConditions(DateTime categoriesModificationUtcTimestamp)
		{
			// Local or Unspecified timestamps fail verification before anything is sent.
			Verify(categoriesModificationUtcTimestamp.Kind == DateTimeKind.Utc,
				"categoriesModificationUtcTimestamp is expected to be of UTC kind");

			var request = new SearchConditionsRequest(categoriesModificationUtcTimestamp);

			return performRequest<SearchConditionsRequest, SearchConditionsResponse>(request);
		}

		public SymbolSearchResponse FindSymbols(SearchCriteria searchCriteria)
		{
			VerifyArgumentNotNull(searchCriteria, "searchCriteria");
			// Delayed exchanges come first, then end-of-day exchanges, in a single list.
			// Duplicates across the two sources are kept.
			var endOfDayDataEnabledExchanges = new List<int>();
			endOfDayDataEnabledExchanges.AddRange(searchCriteria.DelayedExchanges);
			endOfDayDataEnabledExchanges.AddRange(searchCriteria.EndOfDayDataEnabledExchanges);
			var request = new SymbolSearchRequest(searchCriteria.SearchTerm, searchCriteria.Categories,
				searchCriteria.Filters, searchCriteria.RealTimeExchanges, endOfDayDataEnabledExchanges);
			return performRequest<SymbolSearchRequest, SymbolSearchResponse>(request);
		}

		public void RequestMetadata(MetadataRequest request, MetadataResponseHandler handler, TimeSpan timeout)
		{
			_metadataHandler.Request(request,
				new MessageHandler<MetadataRequest, MetadataResponse>.AsyncResponse(handler.Invoke),
				timeout);
		}

		public void RequestInstruments(BatchInstrumentResolutionRequest request,
			BatchInstrumentResolutionResponseHandler handler, TimeSpan timeout)
		{
			_batchResolutionHandler.Request(request,
				new MessageHandler<BatchInstrumentResolutionRequest, BatchInstrumentResolutionResponse>.AsyncResponse(handler.Invoke),
				timeout);
		}

		public void RequestDialectUserInterfaceData(DialectUserInterfaceRequest request,
			DialectUserInterfaceResponseHandler handler, TimeSpan timeout)
		{
			_dialectUserInterfaceResolutionHandler.Request(request,
				new MessageHandler<DialectUserInterfaceRequest, DialectUserInterfaceResponse>.AsyncResponse(handler.Invoke),
				timeout);
		}

		public void RequestMarketStatusMetadata(MetadataResponseHandler handler, TimeSpan timeout)
		{
			// This request is always built with the Resolve action; the caller supplies only the
			// handler and the timeout.
			var request = new HeSrcMarketStatusMappingMetadataRequest(RequestActionType.Resolve);
			_marketStatusMetadataHandler.Request(request,
				new MessageHandler<HeSrcMarketStatusMappingMetadataRequest, MetadataResponse>.AsyncResponse(handler.Invoke), timeout);
		}

		public void RequestContributorMetadata(MetadataResponseHandler handler, TimeSpan timeout)
		{
			var request = new ContributorMetadataRequest(RequestActionType.Resolve);

			_contributorMetadataHandler.Request(request,
				new MessageHandler<ContributorMetadataRequest, MetadataResponse>.AsyncResponse(handler.Invoke), timeout);
		}

		public void RequestDialectMetadata(byte dialectId, MetadataResponseHandler handler, TimeSpan timeout)
		{
			var request = new DialectMetadataRequest(dialectId);
			_dialectMetadataHandler.Request(request,
				new MessageHandler<DialectMetadataRequest, MetadataResponse>.AsyncResponse(handler.Invoke), timeout);
		}

		public void RequestMarketDataTag(MarketDataTageHandler handler, TimeSpan timeout)
		{
			var request = new MarketDataTagRequest(RequestActionType.Resolve);
			_marketDataTagHandler.Request(request,
				new MessageHandler<MarketDataTagRequest, MarketDataTagResponse>.AsyncResponse(handler.Invoke), timeout);
		}

		public void RequestInstrumentList(InstrumentListRequest request, InstrumentListResponseHandler handler, TimeSpan timeout)
		{
			_instrumentListHandler.Request(request,
				new MessageHandler<InstrumentListRequest, InstrumentListResponse>.AsyncResponse(handler.Invoke), timeout);
		}

		public void RequestOptionSeries(OptionListMetadataRequest request, MetadataResponseHandler handler, TimeSpan timeout)
		{
			_optionSeriesHandler.Request(request,
				new MessageHandler<OptionListMetadataRequest, MetadataResponse>.AsyncResponse(handler.Invoke), timeout);
		}

		public event EventHandler<DataEventArgs<MetadataUpdate<MetadataContainer>>> MetadataUpdate;

		public event Action<InstrumentListItemUpdate> InstrumentListItemUpdate;

		public event Action<OptionListMetadataUpdate> OptionListMetadataUpdate;
		#endregion

		#region Status methods.
		/// <summary>Gives current connection status.</summary>
		public ConnectionStatus ConnectionStatus
		{
			get
			{
				// Reads the unicaster's current state, which can differ from the last status
				// raised through ConnectionStatusChanged.
				IUnicastChannel channel = _unicaster.GetChannel(SystemTypeCode.Ims);
				return channel.ConnectionState;
			}
		}

		/// <summary>Registers new callback for IMS connection status changes.</summary>
		public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;

		/// <summary>
		/// IMS transport component occures when server has requested Failover.
		/// </summary>
		public event EventHandler<DataEventArgs<UnicasterFailoverState>> OnFailover;
		#endregion

		#endregion
		#region Event handlers
		/// <summary>'Response from server' event handler</summary>
		private void responseHandler<ResponseType>(Response<ResponseType> response,
			int channelOrGroupId) where ResponseType : ISerializable
		{
			VerifyArgumentNotNull(response, "response");

			lock (_syncObject)
			{
				AutoResetEvent signal;
				// A response with no waiting entry is dropped. This covers a request that timed
				// out, was cleaned up on Dispose, or was never sent from here.
				if (_responseArrivedEvents.TryGetValue(response.RequestMessageId, out signal))
				{
					// Here we should push the result and mark corresponding AutoResetEvent as SET.
					_responseResults[response.RequestMessageId] = response.ResponseResult;
					signal.Set();
				}
			}
		}

		/// <summary>'Unsolicited update from server' event handler</summary>
		private void metadataUpdateHandler(MetadataUpdate<MetadataContainer> update,
			int channelOrGroupId)
		{
			VerifyArgumentNotNull(update, "update");

			EventsHelper.InvokeEventHandler(
				MetadataUpdate, this, new DataEventArgs<MetadataUpdate<MetadataContainer>>(update));
		}

		private void instrumentListUpdateHandler(InstrumentListItemUpdate update, int channelOrGroupId)
		{
			VerifyArgumentNotNull(update, "update");

			var handler = InstrumentListItemUpdate;
			if (handler != null) handler(update);
		}

		private void optionListUpdateHandler(OptionListMetadataUpdate update, int channelOrGroupId)
		{
			VerifyArgumentNotNull(update, "update");

			var handler = OptionListMetadataUpdate;
			if (handler != null) handler(update);
		}

		/// <summary>Message send error handler, which throws appropriate exception.</summary>
		private static void sendErrorHandler(object message, Exception ex)
		{
			// Wraps the send failure and includes the message's text in the exception message.
			throw new ImsDataAccessException(string.Format("Failed to send message: {0}", message), ex);
		}

		/// <summary>IUnicaster.OnNewOutboundChannel event handler.</summary>
		private void unicasterOnNewOutboundChannel(object sender, ChannelCreatedEventArgs e)
		{
			// Channels to other system types are ignored.
			if (e.UnicastChannel.EndPointSystemType != SystemTypeCode.Ims) return;

			// Remove handlers from old channel, if any.
			if (_channel != null)
			{
				// Detaching from the replaced channel stops it from raising events through this
				// instance a second time.
				_channel.OnConnectionQuality -= channelOnConnectionQuality;
				_channel.OnFailover -= channelOnFailover;
			}

			// Save channel, install handlers.
			_channel = e.UnicastChannel;
			Verify(_channel != null, "New outbound unicast channel is null.");
			_channel.OnConnectionQuality += channelOnConnectionQuality;
			_channel.OnFailover += channelOnFailover;
		}

		/// <summary>Connection quality update handler</summary>
		private void channelOnConnectionQuality(object sender, ChannelQualityEventArgs e)
		{
			// Callback to the sender with new channel's connection status.
			ConnectionStatus newConnectionStatus = e.Channel.ConnectionState;
			// Only changes are raised. Because the initial value is Broken, a first report of
			// Broken raises no event.
			if (newConnectionStatus != _previousConnectionStatus)
			{
				_previousConnectionStatus = newConnectionStatus;
				onConnectionStatusChanged(new ConnectionStatusEventArgs(newConnectionStatus));
			}
		}

		private void channelOnFailover(object sender, ChannelFailoverEventArgs e)
		{
			// Handlers run synchronously on the thread that raised the channel's failover event.
			Log.Info("Channel Failover, FailoverState: {0}", e.FailoverState);
			EventsHelper.InvokeEventHandler(OnFailover, this, new DataEventArgs<UnicasterFailoverState>(e.FailoverState));
		}
		#endregion
		#region Raising events

		/// <summary>Raises ConnectionStatusChanged event.</summary>
		/// <param name="args">Event args</param>
		private void onConnectionStatusChanged(ConnectionStatusEventArgs args)
		{
			// Do callback to the sender with new channel's connection status.
			EventsHelper.InvokeEventHandler(ConnectionStatusChanged, this, args);
		}
		#endregion
		#region Private methods

		/// <summary>Common identity code for request/response communication to IMS.</summary>
		/// <param name="request">Request to be sent.</param>
		private ResponseType performRequest<RequestType, ResponseType>(RequestType request)
			where RequestType : class, ISerializable
			where ResponseType : class, ISerializable
		{
			Log.Debug("Sending request to IMS: {0}", request);

			uint? requestMessageId = null;
			try
			{
				// Create event to wait for response, and send request.
				var asyncResultEvent = new AutoResetEvent(false);
				// Sending and registering under one lock means responseHandler, which takes the
				// same lock, cannot run for this ID before the event is in the map. Without this,
				// a fast reply would be dropped.
				lock (_syncObject)
				{
					requestMessageId = _messageProcessor.SendRequest(request,
						SystemTypeCode.Ims, null, sendErrorHandler);
					_responseArrivedEvents[requestMessageId.Value] = asyncResultEvent;
				}

				// Begin waiting for response.
				if (!asyncResultEvent.WaitOne(_imsCommandTimeout, false))
				{
					// The finally block removes the entries, so a reply arriving after the timeout
					// is discarded by responseHandler.
					throw new TimeoutException(string.Format("IMS request timed out: {0}", request));
				}

				ISerializable result;
				lock (_syncObject)
				{
					// This fails if Dispose woke the wait, because Dispose removes the result.
					Verify(_responseResults.TryGetValue(requestMessageId.Value, out result),
							"Failed to obtain response result after the signal was received.");
				}
				// A null result fails this check as well as a result of the wrong type.
				Verify(result is ResponseType, "Response result is null or of unexpected type.");
				return (ResponseType)result;
			}
			finally
			{
				// The ID is null when SendRequest threw, and then nothing was registered.
				if (requestMessageId != null)
				{
					lock (_syncObject)
					{
						// The entries are removed on every exit path, so the maps hold only
						// requests that are still waiting.
						_responseArrivedEvents.Remove(requestMessageId.Value);
						_responseResults.Remove(requestMessageId.Value);
					}
				}
			}
		}
		#endregion

		#region Fields
		/// <summary>Indicates that Dispose() was called.</summary>
		private bool _disposed;

		/// <summary>Maps request message identifiers to the object to signal when corresponding
		/// response arrives.</summary>
		/// <remarks>
		/// When a response for the corresponding request arrives, the event object is set,
		/// allowing waiting thread to resume.</remarks>
		private readonly Dictionary<uint, AutoResetEvent> _responseArrivedEvents = new Dictionary<uint, AutoResetEvent>();

		/// <summary>Maps request message identifiers to responses received from IMS.</summary>
		/// <remarks>
		/// When a response for the corresponding request arrives, the result object is set,
		/// allowing waiting thread to get result from this collection.</remarks>
		private readonly Dictionary<uint, ISerializable> _responseResults = new Dictionary<uint, ISerializable>();

		/// <summary>Contains synchronization object for locking access to the inner collections.</summary>
		private readonly object _syncObject = new object();

		/// <summary>Message processor to use for sending requests and receiving messages.</summary>
		private readonly IMessageProcessor _messageProcessor;

		/// <summary>IUnicaster to use, if any, to obtain QUAREVIA.Framework.Core.UnicasterContract.IUnicastChannel</summary>
		private readonly IUnicaster _unicaster;

		/// <summary>Communication channel, to use.</summary>
		private IUnicastChannel _channel;

		/// <summary>IMS connection status.</summary>
		private ConnectionStatus _previousConnectionStatus = ConnectionStatus.Broken;

		/// <summary>IMS command timeout value.</summary>
		private readonly TimeSpan _imsCommandTimeout;

		/// <summary>Handles metadata requests.</summary>
		private readonly SplitMetadataMessageHandler _metadataHandler;

		/// <summary>Handles instrument requests.</summary>
		private readonly MessageHandler<BatchInstrumentResolutionRequest, BatchInstrumentResolutionResponse> _batchResolutionHandler;

		/// <summary>Handles dialect user interface requests.</summary>
		private readonly MessageHandler<DialectUserInterfaceRequest, DialectUserInterfaceResponse> _dialectUserInterfaceResolutionHandler;

		/// <summary>Handles HE source market status mapping requests.</summary>
		private readonly MessageHandler<HeSrcMarketStatusMappingMetadataRequest, MetadataResponse> _marketStatusMetadataHandler;

		/// <summary>Handles contributor requests.</summary>
		private readonly MessageHandler<ContributorMetadataRequest, MetadataResponse> _contributorMetadataHandler;

		/// <summary>Handles dialect requests.</summary>
		private readonly MessageHandler<DialectMetadataRequest, MetadataResponse> _dialectMetadataHandler;

		/// <summary>Handles market data tag requests.</summary>
		private readonly MessageHandler<MarketDataTagRequest, MarketDataTagResponse> _marketDataTagHandler;

		/// <summary>Handles instrument list requests.</summary>
		private readonly MessageHandler<InstrumentListRequest, InstrumentListResponse> _instrumentListHandler;

		/// <summary>Handles option series requests.</summary>
		private readonly MessageHandler<OptionListMetadataRequest, MetadataResponse> _optionSeriesHandler;
		#endregion
	}

	#region Exceptions

	/// <summary>Unspecified IMS data access error.</summary>
	public class ImsDataAccessException : Framework.Domain.DataContract.Exceptions.QUAREVIAException
	{
		#region Constructors
		/// <summary>Default constructor</summary>
		public ImsDataAccessException() { }

		/// <summary>Constructor</summary>
		/// <param name="message">Exception message string</param>
		public ImsDataAccessException(string message) : base(message) { }

		/// <summary>Constructor</summary>
		/// <param name="message">Exception message string</param>
		/// <param name="innerException">Exception to wrap</param>
		public ImsDataAccessException(string message, System.Exception innerException) : base(message, innerException) { }

		/// <summary>Constructor</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		#pragma warning disable 618  // We need to implement ISerializable to follow QUAREVIA conventions.
        protected ImsDataAccessException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context) { }
        #pragma warning restore
		#endregion
	}
	#endregion
}
