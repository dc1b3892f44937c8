/*
 * Exposes the global trading preferences as typed properties for the adapter contract. The
 * constructor fetches the global preferences object once from the manager and fails if the manager
 * or the returned object is null. Each property reads its setting again on every access through
 * one of three typed helpers. Each helper hands the setting ID, as an int, to the matching getter
 * of the stored preferences object through getPreference. A failed read is logged and rethrown as
 * OrdPosTrkException, so callers handle one exception type.
 */
using System;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

using ORILib;
using ColorConverter = QUAREVIA.Framework.Core.Utility.ColorConverter;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed partial class GlobalTradingPreferences : OrdPosTrkAdapterContract.IGlobalTradingPreferences
    {
        /// <summary>
        /// Kept for the lifetime of this instance; every property read goes through it.
        /// </summary>
        private readonly ITradingPreferences _globalTradingPreferences;
        /// <summary>
        /// Shared by the log entry and the thrown exception, so both carry the same text.
        /// </summary>
        private const string EXCEPTION_MESSAGE = "[GlobalTradingPreferences] Failed to get global preference.";

        public GlobalTradingPreferences(ITradingPreferencesManager manager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(manager, nameof(manager));
            // The object returned here is kept; the manager is not asked again later.
            _globalTradingPreferences = manager.GetGlobalTP();
            QUAREVIAUtils.VerifyNotNull(_globalTradingPreferences, $"Global trading preferences object is not available.");
        }

        /// <summary>
        /// The stored int is cast straight to the contract enum, so both must use the same numbers;
        /// a cast does not check that the value names a defined member.
        /// </summary>
        public OrdPosTrkAdapterContract.OrderSpeculationType DefaultSpeculationType => (OrdPosTrkAdapterContract.OrderSpeculationType) getIntPreference(
            eTPSettingID.TPS_DEFAULT_SPECULATION_TYPE);

        public bool IsCombinedNetPositionShown => getBooleanPreference(eTPSettingID.TPS_COMBINED_NET_POS_ROW);

        /// <summary>
        /// Colours are stored as doubles. Convert.ToInt32 rounds to the nearest integer, with ties
        /// to even, so 254.5 becomes 254 and 255.5 becomes 256. It throws OverflowException outside
        /// the int range, and that happens after getPreference returns, so it is not wrapped in
        /// OrdPosTrkException.
        /// </summary>
        public Color BuyCellsColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_BUY_COL)));
        public Color SellCellsColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_SELL_COL)));
        public Color BidCellsColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_BID_COL)));
        public Color AskCellsColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_ASK_COL)));
        public Color WorkingBuyAtBestBidColor => ColorConverter.ConvertToColor(
            Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_WORKING_ORDER_BUY_AT_BEST_BID_COL)));
        public Color WorkingSellAtBestAskColor => ColorConverter.ConvertToColor(
            Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_WORKING_ORDER_SELL_AT_BEST_ASK_COL)));

        /// <summary>
        /// This value is cast to the library-side enum and mapped by OrdPosTrkUtil.Convert, not
        /// cast directly to the contract enum as the speculation type is.
        /// </summary>
        public OrdPosTrkAdapterContract.CancelOrderInstruction DefaultCancelOrderInstruction => OrdPosTrkUtil.Convert(
            (eOMCancelOrderInstruction) getIntPreference(eTPSettingID.TPS_DEFAULT_CANCEL_ORDER_INSTRUCTION));

        public Color AggressiveColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_AGGRESSIVE_COL)));
        public Color ImpliedAskColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_IMPLIED_ASK_COL)));
        public Color ImpliedBidColor => ColorConverter.ConvertToColor(Convert.ToInt32(getDoublePreference(eTPSettingID.TPS_DOM_IMPLIED_BID_COL)));

        public bool IsRfqEnabled => getBooleanPreference(eTPSettingID.TPS_RFQ_TRADING_ENABLED);
        public bool ShowDetailedDomView => getBooleanPreference(eTPSettingID.TPS_DOM_ORDERS_DETAILS_AT_ALL_LEVELS);

        public bool ShowOrderPlaceInQueue => getBooleanPreference(eTPSettingID.TPS_DOM_ORDER_PLACE_IN_QUEUE);

        /// <summary>
        /// Direct cast like DefaultSpeculationType, so the same numbering rule applies.
        /// </summary>
        public OrdPosTrkAdapterContract.OrderPlaceInQueueMode OrderPlaceInQueueMode => (OrdPosTrkAdapterContract.OrderPlaceInQueueMode)
            getIntPreference(eTPSettingID.TPS_DOM_ORDER_PLACE_IN_QUEUE_MODE);

        public bool ShowSpeculationType => getBooleanPreference(eTPSettingID.TPS_DEFAULT_SPECULATION_TYPE_DISPLAY);

        public bool ShowShortSale => getBooleanPreference(eTPSettingID.TPS_DOM_SHORT_SALE);

        /// <summary>
        /// Static because the target preferences object travels inside the bound delegate that each
        /// instance helper passes in.
        /// </summary>
        private static T getPreference<T>(eTPSettingID preferenceId, GetPreferences<T> method)
        {
            try
            {
                // The enum ID is passed as its underlying int, which is what the getters take.
                return method((int)preferenceId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, EXCEPTION_MESSAGE);
                // The original exception is kept as the inner exception.
                throw new OrdPosTrkAdapterContract.OrdPosTrkException(EXCEPTION_MESSAGE, ex);
            }
        }

        /// <summary>
        /// The three helpers differ only in which getter of the preferences object they bind.
        /// </summary>
        private int getIntPreference(eTPSettingID preferenceId)
        {
            return getPreference<int>(preferenceId, _globalTradingPreferences.GetValueInt);
        }

        private bool getBooleanPreference(eTPSettingID preferenceId)
        {
            return getPreference<bool>(preferenceId, _globalTradingPreferences.GetValueBool);
        }

        private double getDoublePreference(eTPSettingID preferenceId)
        {
            return getPreference<double>(preferenceId, _globalTradingPreferences.GetValueDouble);
        }

        /// <summary>
        /// Matches the int-ID getters, so GetValueInt, GetValueBool and GetValueDouble convert to
        /// it as method groups.
        /// </summary>
        private delegate T GetPreferences<T>(int id);
    }
}
