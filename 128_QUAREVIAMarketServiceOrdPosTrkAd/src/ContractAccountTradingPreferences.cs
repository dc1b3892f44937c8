/*
 * Exposes the trading preferences of one contract and account pair as typed properties backed by
 * ORILib preference groups. Each getter asks getTradingPreferencesGroup for the group of its
 * preference type, which fetches the group from the manager on first use and caches it per type,
 * then reads one setting and casts or converts it. Each setter instead fetches a group from the
 * manager with the last argument false, writes the value and queues that group. Apply runs
 * ApplyChanges over the queue, then empties both the queue and the cache so later reads fetch
 * again. Every failure is logged and rethrown as OrdPosTrkException.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

using OriTradingPreferencesType = ORILib.eCATPTypeConstants;
using OriTradingPreferencesSetting = ORILib.eTPSettingID;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	internal sealed class ContractAccountTradingPreferences : IContractAccountTradingPreferences
	{
		/// <summary>
		/// Contract name passed to every GetCAPrefs call; it is never null or empty because the
		/// constructor substitutes DEFAULT_CONTRACT_NAME.
		/// </summary>
		private readonly string _contract;
		private readonly AccountId _accountId;
		private readonly ORILib.ITradingPreferencesManager _manager;
		/// <summary>
		/// One preference group per group type, filled lazily by reads through
		/// getTradingPreferencesGroup and emptied by Apply; setters neither read nor write it.
		/// </summary>
		private readonly Dictionary<OriTradingPreferencesType, ORILib.ITradingPreferences> _tradingPreferencesCache;
		/// <summary>
		/// Groups modified by setters, in call order, with one entry per set call even when the
		/// same group type is set twice; Apply commits them and then empties the list.
		/// </summary>
		private readonly List<ORILib.ITradingPreferences> _applicationPendingTradingPreferences;
		private const string DEFAULT_CONTRACT_NAME = "<Default>";

		/// <summary>
		/// accountId and manager are null-checked here, so later members use them without checks;
		/// both collections start empty.
		/// </summary>
		public ContractAccountTradingPreferences(string contract, AccountId accountId, ORILib.ITradingPreferencesManager manager)
		{
			// A null or empty contract becomes "<Default>", so GetCAPrefs always receives that
			// name in this case.
			_contract = string.IsNullOrEmpty(contract) ? DEFAULT_CONTRACT_NAME : contract;
			_accountId = accountId.EnsureArgumentNotNull("accountId");
			_manager = manager.EnsureArgumentNotNull("manager");
			_tradingPreferencesCache = new Dictionary<OriTradingPreferencesType, ORILib.ITradingPreferences> { };
			_applicationPendingTradingPreferences = new List<ORILib.ITradingPreferences> { };
		}

		#region IContractAccountTradingPreferences Members

		/// <summary>
		/// Read-only preferences each read one setting through the cached group of their type;
		/// enum-typed ones are plain casts of the stored int, so the stored value is not
		/// range-checked against the enum here.
		/// </summary>
		public bool NotifyOnOrderFill { get { return getBoolPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_ON_ORDER_FILL); } }
		public bool NotifyOnPartialFill { get { return getBoolPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_ON_PARTIAL_FILL); } }
		public bool NotifyChangeBackgroundOnOrderFill { get { return getBoolPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_CHANGE_BG_ON_ORDER_FILL); } }
		public ChangeBackgroundNotifyMethod NotifyChangeBackgroundOnOrderFillMethod { get { return (ChangeBackgroundNotifyMethod)getIntPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_CHANGE_BG_ON_ORDER_FILL_METHOD); } }
		public int NotifyChangeBackgroundOnOrderFillSeconds { get { return getIntPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_CHANGE_BG_ON_ORDER_FILL_REPEAT_SECS); } }
		public bool NotifyChangeBackgroundOnOrderPartialFill { get { return getBoolPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_CHANGE_BG_ON_PARTIAL_FILL); } }
		public ChangeBackgroundNotifyMethod NotifyChangeBackgroundOnOrderPartialFillMethod { get { return (ChangeBackgroundNotifyMethod)getIntPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_CHANGE_BG_ON_PARTIAL_FILL_METHOD); } }
		public int NotifyChangeBackgroundOnOrderPartialFillSeconds { get { return getIntPreference(OriTradingPreferencesType.EGeneral, OriTradingPreferencesSetting.GENERAL_NOTIFY_CHANGE_BG_ON_PARTIAL_FILL_REPEAT_SECS); } }
		public StopAction PreferredStopAction { get { return (StopAction)getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_STP_ACTION); } }
		public int TickOffset { get { return getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_TICK_OFFSET); } }
		public int LimitTickRange { get { return getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_LIMIT_TICK_RANGE); } }
		public LimitAction PreferredLimitAction { get { return (LimitAction)getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_ACTION); } }

		/// <summary>
		/// For read-write preferences the getter reads the cached group, while the setter goes to a
		/// separately fetched group, bypasses the cache and queues that group for Apply.
		/// </summary>
		public OrderType PreferredStopActionOrderType
		{
			get { return (OrderType)getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_ORDER_TYPE); }
			set => setIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_ORDER_TYPE, (int)value);
		}
		public ExecuteInstructions PreferredStopActionExecutionInstruction
		{
			// Execution instructions are stored as a 64-bit value; the enum is cast to and from
			// ulong without any conversion.
			get { return (ExecuteInstructions)getUInt64Preference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_EXEC_INST); }
			set => setUInt64Preference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_EXEC_INST, (ulong)value);
		}
		public int PreferredStopActionGenericOrderTypeId
		{
			get { return getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_GENERIC_ORDER_TYPE_ID); }
			set => setIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_GENERIC_ORDER_TYPE_ID, value);
		}

		public bool IsTrailingStopOrderAllowed
		{
			get { return getBoolPreference(OriTradingPreferencesType.EOrderTicket, OriTradingPreferencesSetting.ORDER_TICKET_ALLOW_TRAILING_STOPS); }
			set { setBoolPreference(OriTradingPreferencesType.EOrderTicket, OriTradingPreferencesSetting.ORDER_TICKET_ALLOW_TRAILING_STOPS, value); }
		}

		public bool IsQuantityTriggeredStopOrderAllowed
		{
			// This setting lives in its own EQtyTriggeredStops group, so its first read caches a
			// group separate from the EOrderTicket one used by the trailing-order settings.
			get { return getBoolPreference(OriTradingPreferencesType.EQtyTriggeredStops, OriTradingPreferencesSetting.OB_ALLOW_QUANTITY_TRIGGERED_STOPS); }
			set { setBoolPreference(OriTradingPreferencesType.EQtyTriggeredStops, OriTradingPreferencesSetting.OB_ALLOW_QUANTITY_TRIGGERED_STOPS, value); }
		}

		public OrderType PreferredLimitActionOrderType
		{
			get { return (OrderType)getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_ORDER_TYPE); }
			set => setIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_ORDER_TYPE, (int)value);
		}
		public ExecuteInstructions PreferredLimitActionExecutionInstruction
		{
			get { return (ExecuteInstructions)getUInt64Preference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_EXEC_INST); }
			set => setUInt64Preference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_EXEC_INST, (ulong)value);
		}
		public int PreferredLimitActionGenericOrderTypeId
		{
			get { return getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_GENERIC_ORDER_TYPE_ID); }
			set => setIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_LMT_GENERIC_ORDER_TYPE_ID, value);
		}

		public bool IsTrailingLimitOrderAllowed
		{
			get { return getBoolPreference(OriTradingPreferencesType.EOrderTicket, OriTradingPreferencesSetting.ORDER_TICKET_ALLOW_TRAILING_LIMITS); }
			set { setBoolPreference(OriTradingPreferencesType.EOrderTicket, OriTradingPreferencesSetting.ORDER_TICKET_ALLOW_TRAILING_LIMITS, value); }
		}

		public OrderType PreferredMarketActionOrderType { get { return (OrderType)getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_MKT_ORDER_TYPE); } }
		public ExecuteInstructions PreferredMarketActionExecutionInstruction { get { return (ExecuteInstructions)getUInt64Preference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_MKT_EXEC_INST); } }
		public int PreferredMarketActionGenericOrderTypeId { get { return getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_PREFERRED_MKT_GENERIC_ORDER_TYPE_ID); } }
		public int StopsSuppressedByLimitsRange { get { return getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.STOPS_SUPPRESSED_BY_LIMITS_RANGE); } }

		#region Order Quantity Update Manager Style

		public decimal DefaultOrderQuantity { get { return getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_DEFAULT_ORDER_QUANTITY); } }
		/// <summary>
		/// Builds a new six-element list on every get, custom quantities 1 through 6 in that order;
		/// editing the returned list changes no preference. After the first EOBSettings read, all
		/// six values come from that one cached group.
		/// </summary>
		public IList<decimal> CustomOrderQuantities { get { return new List<decimal>() { getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_CUSTOM_ORDER_QUANTITY_1), getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_CUSTOM_ORDER_QUANTITY_2), getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_CUSTOM_ORDER_QUANTITY_3), getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_CUSTOM_ORDER_QUANTITY_4), getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_CUSTOM_ORDER_QUANTITY_5), getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_CUSTOM_ORDER_QUANTITY_6) }; } }

		#endregion

		public decimal SecondDefaultOrderQuantity { get { return getDecimalPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_SECOND_DEFAULT_ORDER_QUANTITY); } }
		/// <summary>
		/// Read from the EIceberg group, so its first read triggers a fetch separate from the other
		/// quantity preferences, which use EOBSettings.
		/// </summary>
		public decimal IcebergVisibleOrderSize { get { return getDecimalPreference(OriTradingPreferencesType.EIceberg, OriTradingPreferencesSetting.ORDER_TICKET_ICEBERG_VISIBLE_SIZE); } }
		public bool ResetOrderSizeOnOrderPlace { get { return getBoolPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_RESET_ORDER_SIZE_ON_ORDER_PLACE); } }
		public bool ResetOrderSizeOnTimeout { get { return getBoolPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_RESET_ORDER_SIZE_ON_TIMEOUT); } }
		public int ResetOrderSizeTimeout { get { return getIntPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_RESET_ORDER_SIZE_TIMEOUT); } }
		/// <summary>
		/// Stored as an int code in the EStops group and translated both ways by the convert
		/// overloads. For example, GoodTillCancel with IsNativeIceberg set is written as 10, and
		/// reading 10 yields GoodTillCancel with the flag true.
		/// </summary>
		public OrderDurationAndFillPolicy PreferredOrderDurationAndFillPolicy
		{
			get { return convert(getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.OB_DURATION_AND_FILL_POLICY)); }
			set { setIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.OB_DURATION_AND_FILL_POLICY, convert(value)); }
		}
		public OrderMode PreferredOrderMode
		{
			get { return (OrderMode)getIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.OB_ORDER_MODE); }
			set { setIntPreference(OriTradingPreferencesType.EStops, OriTradingPreferencesSetting.OB_ORDER_MODE, (int)value); }
		}

		public bool IsBracketModeAllowed
		{
			get { return getBoolPreference(OriTradingPreferencesType.EBracket, OriTradingPreferencesSetting.ORDER_TICKET_ALLOW_BRACKET_MODE); }
			set { setBoolPreference(OriTradingPreferencesType.EBracket, OriTradingPreferencesSetting.ORDER_TICKET_ALLOW_BRACKET_MODE, value); }
		}

		public OrderSpeculationType OrderSpeculationType
        {
			get { return (OrderSpeculationType)getIntPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_ORDER_SPECULATION_TYPE); }
			set { setIntPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_ORDER_SPECULATION_TYPE, (int)value); }
		}

		public OrderFillEffect OrderFillEffect
        {
			get { return (OrderFillEffect)getIntPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_ORDER_FILL_EFFECT); }
			set { setIntPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_ORDER_FILL_EFFECT, (int)value); }
		}

		public string DefaultLocateID { get { return getStringPreference(OriTradingPreferencesType.EOBSettings, OriTradingPreferencesSetting.OB_DEFAULT_LOCATE_ID); } }

		/// <summary>
		/// Commits all queued groups. Every group but the last gets ApplyChanges(false, 0), with
		/// their results ORed together; the last then gets ApplyChanges(true, accumulated), so only
		/// the final call carries true. Example with queue A, B, C where A returns 1 and B returns
		/// 0: C receives (true, 1). With one entry the loop runs zero times and that entry receives
		/// (true, 0). With none, nothing is applied but the cache is still cleared.
		/// </summary>
		public void Apply()
		{
			try
			{
				// Because this is nullable, the |= below is the lifted operator; if the
				// accumulation ends up null, the ?? below passes 0 instead.
				uint? isNewLocalTradingState = 0;

				// Count - 1 leaves out the last entry, which is applied separately with the true
				// flag.
				for (int x = 0; x < _applicationPendingTradingPreferences.Count - 1; x++)
					isNewLocalTradingState |= _applicationPendingTradingPreferences[x].ApplyChanges(false, 0);

				if (_applicationPendingTradingPreferences.Count >= 1)
					_applicationPendingTradingPreferences[_applicationPendingTradingPreferences.Count - 1].ApplyChanges(true, isNewLocalTradingState ?? 0);

				// Both collections are cleared only after every ApplyChanges call has returned. If
				// one throws, the queue and cache keep their contents, and the next Apply
				// resubmits the whole queue, including groups already applied.
				_applicationPendingTradingPreferences.Clear();
				// Clearing the cache makes the next read of each type fetch a fresh group from the
				// manager instead of reusing one obtained before the changes were applied.
				_tradingPreferencesCache.Clear();
			}
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_APPLY);
				// The original exception is logged and kept as the inner exception of the
				// OrdPosTrkException.
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_APPLY, exception);
			}
		}

		#endregion

		/// <summary>
		/// Maps a stored code to a policy. Codes 0 to 9 map one-to-one onto durations, and 10 and
		/// 11 are GoodTillCancel and GoodTillDate with the second constructor argument true, which
		/// the reverse overload reads as IsNativeIceberg. Codes 12, 13 and any other value are
		/// logged and become Day, so reading 12 and setting the property back stores 0.
		/// </summary>
		private static OrderDurationAndFillPolicy convert(int orderDurationAndFillPolicy)
		{
			switch (orderDurationAndFillPolicy)
			{
				case 0 : return new OrderDurationAndFillPolicy(OrderDuration.Day);
				case 1 : return new OrderDurationAndFillPolicy(OrderDuration.GoodTillCancel);
				case 2 : return new OrderDurationAndFillPolicy(OrderDuration.GoodTillDate);
				case 3 : return new OrderDurationAndFillPolicy(OrderDuration.FillOrKill);
				case 4 : return new OrderDurationAndFillPolicy(OrderDuration.ImmediateOrCancel);
				case 5 : return new OrderDurationAndFillPolicy(OrderDuration.AllOrNothing);
				case 6 : return new OrderDurationAndFillPolicy(OrderDuration.GoodTillSession);
				case 7 : return new OrderDurationAndFillPolicy(OrderDuration.SimpleGoodTillCancel);
				case 8 : return new OrderDurationAndFillPolicy(OrderDuration.GoodThroughCrossing);
				case 9 : return new OrderDurationAndFillPolicy(OrderDuration.AuctionOrCancel);
				case 10: return new OrderDurationAndFillPolicy(OrderDuration.GoodTillCancel, true);
				case 11: return new OrderDurationAndFillPolicy(OrderDuration.GoodTillDate, true);
				case 12:
				case 13:
					Log.Error("[ContractAccountTradingPreferences.convert(int)] Unsupported duration and fill policy.");
					return new OrderDurationAndFillPolicy(OrderDuration.Day);
				default :
					Log.Error("[ContractAccountTradingPreferences.convert(int)] Unknown duration and fill policy.");
					return new OrderDurationAndFillPolicy(OrderDuration.Day);
			}
		}

		/// <summary>
		/// Inverse of the int overload for the durations it lists. IsNativeIceberg matters only for
		/// GoodTillCancel (10 rather than 1) and GoodTillDate (11 rather than 2) and is ignored for
		/// the rest. An unlisted duration is logged and written as 0, the Day code.
		/// </summary>
		private static int convert(OrderDurationAndFillPolicy orderDurationAndFillPolicy)
		{
			switch (orderDurationAndFillPolicy.Duration)
			{
				case OrderDuration.Day: return 0;
				case OrderDuration.GoodTillCancel: return orderDurationAndFillPolicy.IsNativeIceberg ? 10 : 1;
				case OrderDuration.GoodTillDate: return orderDurationAndFillPolicy.IsNativeIceberg ? 11 : 2;
				case OrderDuration.FillOrKill: return 3;
				case OrderDuration.ImmediateOrCancel: return 4;
				case OrderDuration.AllOrNothing: return 5;
				case OrderDuration.GoodTillSession: return 6;
				case OrderDuration.SimpleGoodTillCancel: return 7;
				case OrderDuration.GoodThroughCrossing: return 8;
				case OrderDuration.AuctionOrCancel: return 9;
				default :
					Log.Error("[ContractAccountTradingPreferences.convert(OrderDurationAndFillPolicy)] Unknown duration and fill policy.");
					return 0;
			}
		}

		/// <summary>
		/// Every typed getter has this shape: fetch the group through the cache, read by the
		/// setting id cast to int, and turn any exception from either step into a logged
		/// OrdPosTrkException wrapping the original.
		/// </summary>
		private bool getBoolPreference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId)
		{
			try { return getTradingPreferencesGroup(preferenceType).GetValueBool((int)preferenceId); }
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_GET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_GET, exception);
			}
		}

		/// <summary>
		/// Every typed setter has this shape: fetch a group with the last argument false, bypassing
		/// the cache, write the value and append the group to the pending queue. The group is
		/// queued only after the write returns, so a set that throws leaves the queue unchanged.
		/// </summary>
		private void setBoolPreference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId, bool value)
		{
			try
			{
				var tradingPreferencesGroup = _manager.GetCAPrefs((int)preferenceType, _contract, _accountId.GatewayAccountId, false);

				tradingPreferencesGroup.VerifyNotNull("Contract/account trading preferences object is not available.");
				tradingPreferencesGroup.SetValueBool((int)preferenceId, value);
				_applicationPendingTradingPreferences.Add(tradingPreferencesGroup);
			}
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_SET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_SET, exception);
			}
		}

		private int getIntPreference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId)
		{
			try { return getTradingPreferencesGroup(preferenceType).GetValueInt((int)preferenceId); }
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_GET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_GET, exception);
			}
		}

		private void setIntPreference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId, int value)
		{
			try
			{
				var tradingPreferencesGroup = _manager.GetCAPrefs((int)preferenceType, _contract, _accountId.GatewayAccountId, false);

				tradingPreferencesGroup.VerifyNotNull("Contract/account trading preferences object is not available.");
				tradingPreferencesGroup.SetValueInt((int)preferenceId, value);
				_applicationPendingTradingPreferences.Add(tradingPreferencesGroup);
			}
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_SET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_SET, exception);
			}
		}

		private ulong getUInt64Preference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId)
		{
			try { return getTradingPreferencesGroup(preferenceType).GetValueUInt64((int)preferenceId); }
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_GET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_GET, exception);
			}
		}

		private void setUInt64Preference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId, ulong value)
		{
			try
			{
				var tradingPreferencesGroup = _manager.GetCAPrefs((int)preferenceType, _contract, _accountId.GatewayAccountId, false);

				tradingPreferencesGroup.VerifyNotNull("Contract/account trading preferences object is not available.");
				tradingPreferencesGroup.SetValueUInt64((int)preferenceId, value);
				_applicationPendingTradingPreferences.Add(tradingPreferencesGroup);
			}
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_SET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_SET, exception);
			}
		}

		private decimal getDecimalPreference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId)
		{
			try { return getTradingPreferencesGroup(preferenceType).GetValueDecimal((int)preferenceId); }
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_GET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_GET, exception);
			}
		}

		private string getStringPreference(OriTradingPreferencesType preferenceType, OriTradingPreferencesSetting preferenceId)
		{
			try { return getTradingPreferencesGroup(preferenceType).GetValueString((int)preferenceId); }
			catch (Exception exception)
			{
				Log.Error(exception, EXCEPTION_MESSAGE_ON_GET);
				throw new OrdPosTrkException(EXCEPTION_MESSAGE_ON_GET, exception);
			}
		}

		/// <summary>
		/// Returns the group for a type, fetching it from the manager with the last argument true
		/// on first use and keeping it until Apply clears the cache. The fetched group goes through
		/// VerifyNotNull before it is cached, and any exception here reaches the calling getter,
		/// which wraps it.
		/// </summary>
		private ORILib.ITradingPreferences getTradingPreferencesGroup(OriTradingPreferencesType preferenceType)
		{
			ORILib.ITradingPreferences tradingPreferencesGroup;

			if (_tradingPreferencesCache.TryGetValue(preferenceType, out tradingPreferencesGroup))
				return tradingPreferencesGroup;

			tradingPreferencesGroup = _manager.GetCAPrefs((int)preferenceType, _contract, _accountId.GatewayAccountId, true);

			tradingPreferencesGroup.VerifyNotNull("Contract/account trading preferences object is not available.");
			_tradingPreferencesCache.Add(preferenceType, tradingPreferencesGroup);
			return tradingPreferencesGroup;
		}

		/// <summary>
		/// Each message serves both as the log text and as the OrdPosTrkException message.
		/// </summary>
		private const string EXCEPTION_MESSAGE_ON_GET = "[ContractAccountTradingPreferences] Failed to get Contract/Account preference.";
		private const string EXCEPTION_MESSAGE_ON_SET = "[ContractAccountTradingPreferences] Failed to set Contract/Account preference.";
		private const string EXCEPTION_MESSAGE_ON_APPLY = "[ContractAccountTradingPreferences] Failed to apply Contract/Account preference.";
	}
}
