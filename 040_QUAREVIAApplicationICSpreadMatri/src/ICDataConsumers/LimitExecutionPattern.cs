/*
 * Keeps a per-leg list of limit execution settings (a working flag and an order type) and converts
 * it to and from a string through a COM execution pattern object. Serialize copies the leg count
 * and each leg's settings into the COM object and then asks it for the string. Deserialize goes
 * the other way: it loads the string into the COM object and reads the count and each leg back.
 * ResetToDefault uses a stored string keyed by leg count or, when none exists, only resizes. A COM
 * failure is passed to the error handler and ends the operation early, and Serialize then returns
 * null.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;

using CQGILimitExecutionPattern = QUAREVIA.Market.Model.SpreadMatrixContract.ILimitExecutionPattern;
using COMILimitExecutionPattern = SpreadMatrixLib.ILimitExecutionPattern;
using CQGILimitExecutionPatternItem = QUAREVIA.Market.Model.SpreadMatrixContract.ILimitExecutionPatternItem;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    /// <summary>
    /// Disposal releases the COM reference; after that, Serialize and Deserialize throw
    /// ObjectDisposedException through checkDisposed.
    /// </summary>
    internal sealed class LimitExecutionPattern : CQGILimitExecutionPattern, IDisposable
    {
        /// <summary>
        /// Leg items in index order. After the count is lowered the list can hold more items than
        /// _legsCount, but only the first _legsCount are exposed.
        /// </summary>
        private readonly List<CQGILimitExecutionPatternItem> _legPatterns = new List<CQGILimitExecutionPatternItem>();
        /// <summary>
        /// Serialized patterns keyed by leg count, read by ResetToDefault. It is empty when the
        /// object is built with the one-argument constructor.
        /// </summary>
        private readonly IDictionary<int, string> _defaultExecutionPatterns;

        /// <summary>
        /// COM object that does the actual string conversion. It is null after disposal, which
        /// checkDisposed treats as the disposed state.
        /// </summary>
        private COMILimitExecutionPattern _executionPatternProvider;
        private int _legsCount;

        public LimitExecutionPattern(COMILimitExecutionPattern executionPatternProvider,
            IDictionary<int, string> defaultExecutionPatterns)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(defaultExecutionPatterns, "defaultExecutionPatterns");
            // Stored through the shared helper so that disposal can later release this same field
            // with ReleaseCOMObject.
            ICProvidersUtils.InitializeComReference(ref _executionPatternProvider, executionPatternProvider);
            _defaultExecutionPatterns = defaultExecutionPatterns;
        }

        public LimitExecutionPattern(COMILimitExecutionPattern executionPatternProvider)
            : this(executionPatternProvider, new Dictionary<int, string>())
        {
        }

        #region ILimitExecutionPattern members

        public int LegsCount
        {
            get { return _legsCount; }
            set
            {
                QUAREVIAUtils.Verify(value >= 0, "Number of legs should not be negative!");

                if (_legsCount != value)
                {
                    // The list only grows. Going from 2 to 5 legs with 2 items adds 3 default
                    // items. Going from 5 to 2 adds none and keeps the last 3, so raising the
                    // count again brings back their previous settings.
                    int newCount = value - _legPatterns.Count;
                    for (int legIndex = 0; legIndex < newCount; legIndex++)
                        _legPatterns.Add(new LimitExecutionPatternItem());

                    _legsCount = value;
                }
            }
        }

        CQGILimitExecutionPatternItem CQGILimitExecutionPattern.GetLegPattern(int legIndex)
        {
            // Checks against _legsCount rather than the list size, so items kept after shrinking
            // can't be reached here.
            QUAREVIAUtils.Verify(verifyIndex(legIndex), "Index of leg's pattern is incorrect!");
            return _legPatterns[legIndex];
        }

        string CQGILimitExecutionPattern.Serialize()
        {
            checkDisposed();
            try
            {
                // The count is set before the per-leg calls below, which address legs by index in
                // the COM object.
                _executionPatternProvider.LegsCount = _legsCount;
            }
            catch (Exception exception)
            {
                ErrorHandlingUtils.HandleError(exception, "_executionPatternProvider.LegsCount{set;} causes an " +
                    "exception on setting value {0}!", _legsCount);
                return null;
            }

            for (int legIndex = 0; legIndex < _legsCount; ++legIndex)
            {
                var pattern = _legPatterns[legIndex];
                // The item's IsWorking flag is what the COM side calls the primary flag.
                bool isPrimary = pattern.IsWorking;
                EWatchedOrderTypeCOM orderType = convertOrderTypeFromNetToCom(pattern.OrderType);
                try
                {
                    _executionPatternProvider.SetIsPrimary(legIndex, isPrimary);
                    _executionPatternProvider.SetOrderType(legIndex, orderType);
                }
                catch (Exception exception)
                {
                    ErrorHandlingUtils.HandleError(exception, "_executionPatternProvider.SetIsPrimary OR " +
                        "_executionPatternProvider.SetOrderType cause an exception on configuring leg index {0} " +
                        "with (IsPrimary, OrderType) = ({1}, {2})!", legIndex, isPrimary, orderType);
                    // Stops on the first failing leg, so no string is produced from a partly
                    // configured COM object.
                    return null;
                }
            }

            string result;
            try
            {
                result = _executionPatternProvider.Serialize();
            }
            catch (Exception exception)
            {
                ErrorHandlingUtils.HandleError(exception, "_executionPatternProvider.Serialize causes an exception!");
                return null;
            }

            return result;
        }

        public void Deserialize(string executionPattern)
        {
            checkDisposed();

            try
            {
                // If loading fails, the local leg items are left untouched.
                _executionPatternProvider.Deserialize(executionPattern);
            }
            catch (Exception exception)
            {
                ErrorHandlingUtils.HandleError(exception, "_executionPatternProvider.Deserialize causes an " +
                    "exception for pattern {0} !", executionPattern);
                return;
            }

            int legsCount;
            try
            {
                legsCount = _executionPatternProvider.LegsCount;
            }
            catch (Exception exception)
            {
                ErrorHandlingUtils.HandleError(exception, "_executionPatternProvider.LegsCount {get;} " +
                    "causes an exception!");
                return;
            }
            // Goes through the setter so that any missing items are added before the loop below
            // indexes them.
            LegsCount = legsCount;

            for (int legIndex = 0; legIndex < _legsCount; ++legIndex)
            {
                bool isPrimary;
                EWatchedOrderTypeCOM orderType;
                try
                {
                    isPrimary = _executionPatternProvider.GetIsPrimary(legIndex);
                    orderType = _executionPatternProvider.GetOrderType(legIndex);
                }
                catch (Exception exception)
                {
                    ErrorHandlingUtils.HandleError(exception, "_executionPatternProvider.GetIsPrimary OR " +
                        "_executionPatternProvider.GetOrderType cause an exception on reading configuration for leg " +
                        "index {0}!", legIndex);
                    // This leg and later legs keep whatever values they held before; earlier legs
                    // are already updated.
                    break;
                }
                CQGILimitExecutionPatternItem legPattern = _legPatterns[legIndex];
                legPattern.IsWorking = isPrimary;
                legPattern.OrderType = convertOrderTypeFromComToNet(orderType);
            }
        }

        void CQGILimitExecutionPattern.ResetToDefault(int legsCount)
        {
            string executionPattern;
            // Example: with a stored entry for 3 legs, ResetToDefault(3) loads that string and
            // takes the leg count from the COM object. ResetToDefault(4) with no entry only sets
            // the count: existing items keep their settings and new legs get default items.
            if (_defaultExecutionPatterns.TryGetValue(legsCount, out executionPattern))
            {
                Deserialize(executionPattern);
            }
            else
            {
                LegsCount = legsCount;
            }
        }

        #endregion

        private void checkDisposed()
        {
            if (_executionPatternProvider == null)
                throw new ObjectDisposedException(string.Format("Attempt to use disposed instance of {0}", GetType()));
        }

        private bool verifyIndex(int index)
        {
            return index >= 0 && index < _legsCount;
        }

        private static OrderType convertOrderTypeFromComToNet(EWatchedOrderTypeCOM orderTypeCom)
        {
            switch (orderTypeCom)
            {
                case EWatchedOrderTypeCOM.EWOT_COM_Market:
                    return OrderType.Market;
                case EWatchedOrderTypeCOM.EWOT_COM_Limit:
                    return OrderType.Limit;
                default:
                    // Only Market and Limit map across. Any other value goes to the verification
                    // call and then falls back to Market.
                    QUAREVIAUtils.Verify(false, "Not supported order type {0}", orderTypeCom);
                    return OrderType.Market;
            }
        }

        private static EWatchedOrderTypeCOM convertOrderTypeFromNetToCom(OrderType orderTypeNet)
        {
            switch (orderTypeNet)
            {
                case OrderType.Limit:
                    return EWatchedOrderTypeCOM.EWOT_COM_Limit;
                case OrderType.Market:
                    return EWatchedOrderTypeCOM.EWOT_COM_Market;
                default:
                    // Same mapping in the other direction, with the same fallback to Market after
                    // the verification call.
                    QUAREVIAUtils.Verify(false, "Not supported order type {0}", orderTypeNet);
                    return EWatchedOrderTypeCOM.EWOT_COM_Market;
            }
        }

        #region IDispose

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization. It
        /// releases the reference without the disposed check.
        /// </summary>
        ~LimitExecutionPattern()
        {
            dispose(false);
        }

        private void dispose(bool disposing)
        {
            // On an explicit Dispose of an instance whose reference is already released,
            // checkDisposed throws here.
            if (disposing)
                checkDisposed();

            ICProvidersUtils.ReleaseCOMObject(ref _executionPatternProvider);
        }

        void IDisposable.Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
