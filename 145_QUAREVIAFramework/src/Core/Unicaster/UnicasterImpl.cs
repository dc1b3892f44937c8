using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Core.Unicaster
{
    /// <summary>
    /// The unicaster of one server system (argument <c>system-type</c>, IMS by default): the TCP
    /// channel to it is made when it is first asked for. The address comes from the session info
    /// request (a login server answers it through its handler); without an answer it is the
    /// address of the arguments <c>host</c> and <c>port</c>. A lost connection is tried again
    /// every <c>reconnect-interval-ms</c> (5000 by default).
    /// </summary>
    public sealed class UnicasterImpl : IUnicaster, IDisposable
    {
        private const int RECONNECT_INTERVAL_DEFAULT_MS = 5000;

        private readonly object _syncRoot = new object();
        private readonly SystemTypeCode _systemType;
        private readonly SessionInfo _commonSettings;
        private readonly TimeSpan _reconnectInterval;
        private UnicastChannelImpl _channel;

        /// <summary>Creates the unicaster from the component's arguments.</summary>
        public UnicasterImpl(IInstanceConfiguration configuration)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");

            _systemType = configuration.GetOptionalArgument("system-type", SystemTypeCode.Ims);
            _commonSettings = new SessionInfo
            {
                HostName = configuration.GetOptionalArgument<string>("host", null),
                Port = configuration.GetOptionalArgument("port", 0),
            };
            _reconnectInterval = TimeSpan.FromMilliseconds(configuration.GetOptionalArgument("reconnect-interval-ms", RECONNECT_INTERVAL_DEFAULT_MS));
        }

        /// <inheritdoc />
        public event EventHandler<ChannelCreatedEventArgs> OnNewOutboundChannel;

        /// <inheritdoc />
        public event EventHandler<SessionInfoRequestEventArgs> SessionInfoRequest;

        /// <summary>
        /// The channel to the unicaster's system (also for <see cref="SystemTypeCode.Unspecified"/>),
        /// connected on the first call; null for another system.
        /// </summary>
        public IUnicastChannel GetChannel(SystemTypeCode systemType)
        {
            if (systemType != _systemType && systemType != SystemTypeCode.Unspecified)
            {
                return null;
            }

            lock (_syncRoot)
            {
                if (_channel == null)
                {
                    _channel = new UnicastChannelImpl(_systemType, requestSessionInfo, _reconnectInterval);
                    EventsHelper.InvokeEventHandler(OnNewOutboundChannel, this, new ChannelCreatedEventArgs(_channel));
                    _channel.Start();
                }

                return _channel;
            }
        }

        /// <summary>This unicaster knows no subtypes of its system.</summary>
        public IList<string> GetSystemSubtypes(SystemTypeCode systemType)
        {
            return new List<string>();
        }

        /// <summary>Closes the channel.</summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                if (_channel != null)
                {
                    _channel.Dispose();
                }
            }
        }

        private SessionInfo requestSessionInfo(SessionInfoRequestReason reason, bool previousConnectionAttemptWasSuccessful)
        {
            var args = new SessionInfoRequestEventArgs(reason, (SessionInfo)_commonSettings.Clone(), previousConnectionAttemptWasSuccessful);
            EventsHelper.InvokeEventHandler(SessionInfoRequest, this, args);
            if (args.RequestAbortReason != SessionInfoRequestAbortReason.None)
            {
                Log.Info("[UnicasterImpl.requestSessionInfo] Connection to {0} given up: {1}.", _systemType, args.RequestAbortReason);
                return null;
            }

            return args.SessionInfo ?? args.SessionCommonSettings;
        }
    }
}
