// Stand-in for the native host application (not part of this code and not rebuilt): the factory of the
// components it creates for the .NET side (IComponentsFactory over DotNetComponentsLib): the trading
// log, the order helpers and the builder of real-time data links.

using System;
using System.Globalization;
using System.IO;

using DotNetComponentsLib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Creates the host's components by the DotNetComponentsLib interface asked for; another
    /// interface gives null, as the host has no such component.
    /// </summary>
    public sealed class HostComponentsFactory : IComponentsFactory
    {
        private readonly HostOrderManager _orderManager;
        private readonly HostMarketData _marketData;
        private readonly string _tradingLogFileName;
        private readonly string _rtdServerProgId;

        /// <summary>
        /// The trading log is written to <paramref name="tradingLogFileName"/>; real-time data links
        /// name the host's RTD server <paramref name="rtdServerProgId"/>.
        /// </summary>
        public HostComponentsFactory(HostOrderManager orderManager, HostMarketData marketData, string tradingLogFileName, string rtdServerProgId)
        {
            _orderManager = QUAREVIAUtils.EnsureArgumentNotNull(orderManager, "orderManager");
            _marketData = marketData;
            _tradingLogFileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(tradingLogFileName, "tradingLogFileName");
            _rtdServerProgId = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(rtdServerProgId, "rtdServerProgId");
        }

        /// <inheritdoc />
        public T CreateComponent<T>() where T : class
        {
            if (typeof(T) == typeof(IOrdPosTrkUtils))
            {
                return (T)(object)new HostOrdPosTrkUtils(_orderManager, _marketData);
            }

            if (typeof(T) == typeof(ITradingLogger))
            {
                return (T)(object)new HostTradingLogger(_tradingLogFileName);
            }

            if (typeof(T) == typeof(IRTDLinkBuilder))
            {
                return (T)(object)new HostRtdLinkBuilder(_rtdServerProgId);
            }

            Log.Warn("[HostComponentsFactory.CreateComponent] The host has no component {0}.", typeof(T));
            return null;
        }

        /// <summary>The host's trading log: one time-stamped line per entry.</summary>
        private sealed class HostTradingLogger : ITradingLogger
        {
            private static readonly object _sync = new object();
            private readonly string _fileName;

            public HostTradingLogger(string fileName)
            {
                _fileName = fileName;
            }

            public void Log(string logData)
            {
                lock (_sync)
                {
                    File.AppendAllText(_fileName, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, logData, Environment.NewLine));
                }
            }
        }

        /// <summary>Builds the spreadsheet formula that asks the host's RTD server for a label of a symbol.</summary>
        private sealed class HostRtdLinkBuilder : IRTDLinkBuilder
        {
            private readonly string _progId;

            public HostRtdLinkBuilder(string progId)
            {
                _progId = progId;
            }

            public string BuildLink(string symbol, string labelName)
            {
                QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");
                QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(labelName, "labelName");
                return string.Format(CultureInfo.InvariantCulture, "=RTD(\"{0}\",,\"{1}\",\"{2}\")", _progId, symbol.Replace("\"", "\"\""), labelName.Replace("\"", "\"\""));
            }
        }
    }
}
