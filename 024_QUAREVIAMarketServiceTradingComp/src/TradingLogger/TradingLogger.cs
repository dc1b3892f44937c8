/*
 * Wraps a trading logger component created through the components factory so that logging never
 * throws to callers. A failed creation leaves the wrapper inert, and exceptions from each write
 * are caught and logged instead.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingLogger;

namespace QUAREVIA.Market.Service.TradingComponents.TradingLogger
{
    internal sealed class TradingLogger
        : ITradingLogger
    {
        #region Public Constructors

        public TradingLogger(IComponentsFactory componentsFactory)
        {
            try
            {
                _tradingLogger = componentsFactory.CreateComponent<DotNetComponentsLib.ITradingLogger>();
            }
            catch (Exception e)
            {
                _tradingLogger = null;
                // Fully qualified because, inside this class, the bare name Log binds to the Log
                // method rather than the utility class.
                QUAREVIA.Framework.Core.Utility.Log.Error(e, "[TradingLogger.TradingLogger] Failed to create trading logger component.");
            }
        }

        #endregion

        #region ITradingLogger Implementation

        public void Log(string logData)
        {
            // Null or empty text is dropped, and so is every call when creation failed.
            if (_tradingLogger == null || string.IsNullOrEmpty(logData))
                return;
            try
            {
                _tradingLogger.Log(logData);
            }
            catch (Exception e)
            {
                QUAREVIA.Framework.Core.Utility.Log.Error(e, "[TradingLogger.Write] Exception occurred.");
            }
        }

        #endregion

        #region Private Fields

        private readonly DotNetComponentsLib.ITradingLogger _tradingLogger;

        #endregion
    }
}
