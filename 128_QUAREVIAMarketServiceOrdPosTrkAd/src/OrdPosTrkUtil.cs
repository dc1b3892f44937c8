/*
 * Translates between the adapter's own order, account, query and enum types and the ORILib
 * order-management objects, in both directions. The query builders get ORILib objects from an
 * IOMFactory by interface GUID, pass each to VerifyNotNull, and then fill in fields from the
 * adapter's data. Going the other way, Convert(IOMOrderStatus) builds an OrderState by calling the
 * placement, transaction, modification and enum converters in turn. Most enum mappings reject a
 * value they do not list by throwing the result of CreateException, which first passes the text to
 * Log.Error. GetAllAccounts needs both the account provider and the enablements provider to be
 * ready, and the filter builder depends on it whenever every account is asked for.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

using ORILib;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using IAccountProvider = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.IAccountProvider;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	/// <summary>
	/// This class contains support routines that can be used by the ORI based adapters.
	/// Here we support conversions from CQGW objects to the ORI ones as well as the backwards.
	/// </summary>
	internal static partial class OrdPosTrkUtil
	{
		/// <summary>
		/// Only the single sentinel -2147483648.0 (int.MinValue as a double) counts as invalid.
		/// Every other double passes, including negatives and NaN, because NaN compares unequal to
		/// the sentinel.
		/// </summary>
		public static bool IsValidValue(double value)
		{
			return value != -2147483648.0;
		}

		/// <summary>
		/// Each optional part of orderFilterData is copied only when it is present, so an unset
		/// part leaves the filter field at whatever default the factory gives it. The status filter
		/// is the one field that is always assigned.
		/// </summary>
		public static IOMQueryOrdersFilter CreateQueryOrdersFilter(IOMFactory omFactory, AccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider, OrderFilterData orderFilterData)
		{
			// The factory creates the object from the interface GUID. The cast throws if the
			// result is the wrong type, and the following check guards against null.
			var filter = (IOMQueryOrdersFilter) omFactory.Create(typeof(IOMQueryOrdersFilter).GUID);
			QUAREVIAUtils.VerifyNotNull(filter, "filter");

			if (!string.IsNullOrEmpty(orderFilterData.Symbol))
			{
				filter.Symbol = orderFilterData.Symbol;
			}

			var accountCollection = orderFilterData.AccountCollection;
			// When all accounts are asked for, the filter gets the flag and also an explicit list
			// of the enabled accounts from GetAllAccounts. That call throws if either provider is
			// not ready yet, which aborts the whole filter build.
			if (accountCollection.AreAllAccounts)
			{
				filter.bAllAccounts = true;
				accountCollection = AccountCollection.FromAccounts((from accountData in GetAllAccounts(accountProvider, astiEnablementsProvider) select accountData.AccountId).ToList());
			}
			// An empty id list leaves filter.accounts unassigned rather than building a zero-sized
			// list. If all accounts are requested but none is enabled, only bAllAccounts ends up
			// set.
			if (accountCollection.AccountIds.Any())
			{
				var omAccounts = accountProvider.GetOmAccounts(accountCollection.AccountIds);
				filter.accounts = CreateAccountList(omFactory, omAccounts);
			}

			// An OrderStatusFilter value outside the eight mapped ones throws here, after the
			// filter object has already been partly filled.
			filter.ostat = Convert(orderFilterData.OrderStatus);
			// convertDateRange returns null when both dates are null, and then BDRange is not
			// touched.
			var omDateRange = convertDateRange(omFactory, orderFilterData.StartDate, orderFilterData.EndDate);
			if (omDateRange != null)
			{
				filter.BDRange = omDateRange;
			}

			// Start and End are copied as they are; nothing here checks that Start is not greater
			// than End.
			var indexRange = orderFilterData.IndexRange;
			if (indexRange != null)
			{
				filter.stix = indexRange.Start;
				filter.endix = indexRange.End;
			}

			// The parent id and the fixed specialFilterInstructions value are assigned together
			// and only when an id is given. Without an id, both fields keep their defaults.
			if (!string.IsNullOrEmpty(orderFilterData.ParentOrderId))
			{
				filter.parent_order_id = orderFilterData.ParentOrderId;
				filter.specialFilterInstructions = 256u;
			}

			return filter;
		}

		/// <summary>
		/// Builds a sort that always holds exactly one item: one criterion and one direction.
		/// </summary>
		public static IOMQueryOrdersSort CreateQueryOrdersSort(IOMFactory omFactory, SortingCriterion sortingCriterion, SortingOrder sortingOrder)
		{
			// The collection is created with one element, which is then filled in place through
			// index 0. The code relies on the factory pre-creating its items, because nothing is
			// added to it.
			var ordersSortItems = (IOMQueryOrdersSortItemList) omFactory.CreateCollection(typeof(IOMQueryOrdersSortItemList).GUID, 1);
			QUAREVIAUtils.VerifyNotNull(ordersSortItems, "ordersSortItems");

			// Both converters throw ArgumentOutOfRangeException for unmapped values. They do not
			// go through CreateException, so nothing is logged for these.
			var ordersSortItem = ordersSortItems[0];
			ordersSortItem.criteria = convert(sortingCriterion);
			ordersSortItem.order = convert(sortingOrder);

			var ordersSort = (IOMQueryOrdersSort) omFactory.Create(typeof(IOMQueryOrdersSort).GUID);
			QUAREVIAUtils.VerifyNotNull(ordersSort, "ordersSort");
			ordersSort.list = ordersSortItems;
			return ordersSort;
		}

		/// <summary>
		/// Wraps the single account and copies it into the element the factory created at index 0.
		/// </summary>
		public static IOMAccountList CreateAccountList(IOMFactory omFactory, IOMAccount account)
		{
			var omAccounts = (IOMAccountList) omFactory.CreateCollection(typeof(IOMAccountList).GUID, 1);
			QUAREVIAUtils.VerifyNotNull(omAccounts, "accounts");
			var accountWrapper = new OmAccountWrapper(account);
			accountWrapper.CopyTo(omAccounts[0]);
			return omAccounts;
		}

		/// <summary>
		/// accounts is enumerated twice: once by Count() to size the collection and once to fill
		/// it. The sequence must therefore yield the same items both times. An empty sequence gives
		/// a collection of size zero.
		/// </summary>
		public static IOMAccountList CreateAccountList(IOMFactory omFactory, IEnumerable<IOMAccount> accounts)
		{
			var omAccounts = (IOMAccountList) omFactory.CreateCollection(typeof(IOMAccountList).GUID, accounts.Count());
			QUAREVIAUtils.VerifyNotNull(omAccounts, "omAaccounts");
			var omAccountIndex = 0;
			foreach (var account in accounts)
			{
				var accountWrapper = new OmAccountWrapper(account);
				// The index advances after each copy, so items fill positions 0 through Count-1 in
				// enumeration order.
				accountWrapper.CopyTo(omAccounts[omAccountIndex++]);
			}
			return omAccounts;
		}

		/// <summary>
		/// The order kind is taken from the interfaces the object implements, tested in the order
		/// market, limit, stop, stop-limit, so the first match wins. Anything else gives eOM_None,
		/// which the private modification converter rejects.
		/// </summary>
		public static eOMOrderType GetOrderType(IOMPlaceOrder order)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(order, "order");

			if (order is IOMPlaceMarketOrder)
			{
				return eOMOrderType.eOM_Market;
			}
			if (order is IOMPlaceLimitOrder)
			{
				return eOMOrderType.eOM_Limit;
			}
			if (order is IOMPlaceStopOrder)
			{
				return eOMOrderType.eOM_Stop;
			}
			if (order is IOMPlaceStopLimitOrder)
			{
				return eOMOrderType.eOM_StopLimit;
			}

			return eOMOrderType.eOM_None;
		}

		/// <summary>
		/// Builds the adapter's OrderState snapshot from an ORILib order status. The placement data
		/// is converted first because its Type is also passed as the state's order type.
		/// </summary>
		public static OrderState Convert(IOMOrderStatus orderStatus)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(orderStatus, "orderStatus");

			var omPlaceOrder = orderStatus.PlaceOrder;
			// This throws for a place order that is none of the four known kinds, so one
			// unsupported order fails the whole status conversion.
			var orderPlacementData = Convert(omPlaceOrder);
			var transactions = Convert(orderStatus.transactionList);
			// This is null when the status carries no ModOrder; otherwise it holds the requested
			// size and price changes.
			var orderModificationData = convert(orderStatus.ModOrder, omPlaceOrder);
			// The client id falls back to an empty string when either synProps or its
			// originorderid is null. For example, synProps present with originorderid "A1" gives
			// "A1", and synProps null gives "".
			var clientOrderId = omPlaceOrder.synProps != null && omPlaceOrder.synProps.originorderid != null ? omPlaceOrder.synProps.originorderid : string.Empty;

			return new OrderState(orderStatus, orderPlacementData, orderStatus.OrderID, orderPlacementData.Type,
				Convert(omPlaceOrder.side), Convert(omPlaceOrder.extendedSide), Convert(orderStatus.ostat),
				omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), orderStatus.averageFillPrice,
				orderStatus.fillCount, orderStatus.fillSize, orderStatus.remainsz, omPlaceOrder.when, orderStatus.timelastfill, orderStatus.timelast,
				transactions, orderModificationData, orderStatus.isAckDelayed, clientOrderId, omPlaceOrder.is_parent,
				orderStatus.exec_system_order_id);
		}

		/// <summary>
		/// None and Unknown both map to eOM_None, so this mapping cannot be reversed one-to-one.
		/// </summary>
		public static eOMOrderType Convert(OrderType orderType)
		{
			switch (orderType)
			{
				case OrderType.None:
				case OrderType.Unknown:
					return eOMOrderType.eOM_None;
				case OrderType.Market:
					return eOMOrderType.eOM_Market;
				case OrderType.Limit:
					return eOMOrderType.eOM_Limit;
				case OrderType.Stop:
					return eOMOrderType.eOM_Stop;
				case OrderType.StopLimit:
					return eOMOrderType.eOM_StopLimit;
				default:
					throw CreateException(string.Format("Unknown order type - {0}.", orderType));
			}
		}

		/// <summary>
		/// The three ORILib values map one-to-one; any other numeric value throws.
		/// </summary>
		public static AggressiveFlag Convert(eOMAggressiveFlag omAggressiveFlag)
		{
			switch (omAggressiveFlag)
			{
				case eOMAggressiveFlag.eOM_AF_Unknown:
					return AggressiveFlag.Unknown;
				case eOMAggressiveFlag.eOM_AF_Yes:
					return AggressiveFlag.Yes;
				case eOMAggressiveFlag.eOM_AF_No:
					return AggressiveFlag.No;
				default:
					throw CreateException(string.Format("Unknown aggressive flag - {0}.", omAggressiveFlag));
			}
		}

		/// <summary>
		/// NotSet collapses into eOM_AF_Unknown. A round trip therefore turns NotSet into Unknown.
		/// </summary>
		public static eOMAggressiveFlag Convert(this AggressiveFlag aggressiveFlag)
		{
			switch (aggressiveFlag)
			{
				case AggressiveFlag.Unknown:
				case AggressiveFlag.NotSet:
					return eOMAggressiveFlag.eOM_AF_Unknown;
				case AggressiveFlag.Yes:
					return eOMAggressiveFlag.eOM_AF_Yes;
				case AggressiveFlag.No:
					return eOMAggressiveFlag.eOM_AF_No;
				default:
					throw CreateException(string.Format("Unknown aggressive flag - {0}.", aggressiveFlag));
			}
		}

		/// <summary>
		/// The four ORILib values map one-to-one; anything else throws.
		/// </summary>
		public static OrderSpeculationType Convert(eOMSpeculationType omSpeculationType)
		{
			switch (omSpeculationType)
			{
				case eOMSpeculationType.eOM_ST_None:
					return OrderSpeculationType.None;
				case eOMSpeculationType.eOM_ST_Speculative:
					return OrderSpeculationType.Speculative;
				case eOMSpeculationType.eOM_ST_Hedging:
					return OrderSpeculationType.Hedging;
				case eOMSpeculationType.eOM_ST_Arbitrage:
					return OrderSpeculationType.Arbitrage;
				default:
					throw CreateException(string.Format("Unknown speculation type - {0}.", omSpeculationType));
			}
		}

		/// <summary>
		/// Several domain values share one ORILib value: None, Regular and Unset all become
		/// eOM_ST_None, and NonSpeculativeHedge becomes eOM_ST_Hedging. For example, Regular goes
		/// out as eOM_ST_None and comes back through the reverse converter as None.
		/// </summary>
		public static eOMSpeculationType Convert(OrderSpeculationType orderSpeculationType)
		{
			switch (orderSpeculationType)
			{
				case OrderSpeculationType.None:
				case OrderSpeculationType.Regular:
				case OrderSpeculationType.Unset:
					return eOMSpeculationType.eOM_ST_None;
				case OrderSpeculationType.Speculative:
					return eOMSpeculationType.eOM_ST_Speculative;
				case OrderSpeculationType.Hedging:
				case OrderSpeculationType.NonSpeculativeHedge:
					return eOMSpeculationType.eOM_ST_Hedging;
				case OrderSpeculationType.Arbitrage:
					return eOMSpeculationType.eOM_ST_Arbitrage;
				default:
					throw CreateException(string.Format("Unknown order speculation type - {0}.", orderSpeculationType));
			}
		}

		/// <summary>
		/// Only eOM_ES_Unknown and eOM_ES_Sell_Short produce a value; every other input reaches the
		/// throw.
		/// </summary>
		public static ExtendedOrderSide Convert(eOMExtendedOrderSide omExtendedSide)
		{
			switch (omExtendedSide)
			{
				case eOMExtendedOrderSide.eOM_ES_Unknown:
					return ExtendedOrderSide.Unknown;
				case eOMExtendedOrderSide.eOM_ES_Sell_Short:
					return ExtendedOrderSide.SellShort;
				case eOMExtendedOrderSide.eOM_ES_Sell_Cover:
				default:
					throw CreateException(string.Format("Unknown extended order side - {0}.", omExtendedSide));
			}
		}

		/// <summary>
		/// Only Unknown and SellShort map; any other ExtendedOrderSide throws.
		/// </summary>
		public static eOMExtendedOrderSide Convert(ExtendedOrderSide extendedOrderSide)
		{
			switch (extendedOrderSide)
			{
				case ExtendedOrderSide.Unknown:
					return eOMExtendedOrderSide.eOM_ES_Unknown;
				case ExtendedOrderSide.SellShort:
					return eOMExtendedOrderSide.eOM_ES_Sell_Short;
				default:
					throw CreateException(string.Format("Unknown extended order side - {0}.", extendedOrderSide));
			}
		}

		/// <summary>
		/// ORILib position actions map to fill effects: expansion gives Open and reduction gives
		/// Close.
		/// </summary>
		public static OrderFillEffect Convert(eOMPositionAction omPositionAction)
		{
			switch (omPositionAction)
			{
				case eOMPositionAction.eOM_PA_Unknown:
					return OrderFillEffect.Unknown;
				case eOMPositionAction.eOM_PA_Expansion:
					return OrderFillEffect.Open;
				case eOMPositionAction.eOM_PA_Reduction:
					return OrderFillEffect.Close;
				case eOMPositionAction.eOM_PA_Reversal:
					return OrderFillEffect.Reversal;
				case eOMPositionAction.eOM_PA_Other:
					return OrderFillEffect.Other;
				default:
					throw CreateException(string.Format("Unknown order fill effect - {0}.", omPositionAction));
			}
		}

		/// <summary>
		/// Each ORILib value has two domain spellings: Unknown/Unset, Open/Expansion and
		/// Close/Reduction. For example, Reduction maps to eOM_PA_Reduction, which converts back as
		/// Close.
		/// </summary>
		public static eOMPositionAction Convert(OrderFillEffect orderFillEffect)
		{
			switch (orderFillEffect)
			{
				case OrderFillEffect.Unknown:
				case OrderFillEffect.Unset:
					return eOMPositionAction.eOM_PA_Unknown;
				case OrderFillEffect.Open:
				case OrderFillEffect.Expansion:
					return eOMPositionAction.eOM_PA_Expansion;
				case OrderFillEffect.Close:
				case OrderFillEffect.Reduction:
					return eOMPositionAction.eOM_PA_Reduction;
				case OrderFillEffect.Reversal:
					return eOMPositionAction.eOM_PA_Reversal;
				case OrderFillEffect.Other:
					return eOMPositionAction.eOM_PA_Other;
				default:
					throw CreateException(string.Format("Unknown order fill effect - {0}.", orderFillEffect));
			}
		}

		/// <summary>
		/// Lossy mapping to three ORILib values. Net and ByAccount become ePT_Net, and Gross,
		/// Detailed and DetailedPerDay all become ePT_Gross. There is no reverse converter in this
		/// class.
		/// </summary>
		public static EPositionTracking Convert(PositionTrackingType positionTrackingType)
		{
			switch (positionTrackingType)
			{
				case PositionTrackingType.Net:
				case PositionTrackingType.ByAccount:
					return EPositionTracking.ePT_Net;
				case PositionTrackingType.FIFO:
					return EPositionTracking.ePT_FIFO;
				case PositionTrackingType.Gross:
				case PositionTrackingType.Detailed:
				case PositionTrackingType.DetailedPerDay:
					return EPositionTracking.ePT_Gross;
				default:
					throw CreateException(string.Format("Unknown position tracking type: {0}.", positionTrackingType));
			}
		}

		/// <summary>
		/// One-to-one with the reverse converter below, so the three days survive a round trip
		/// unchanged.
		/// </summary>
		public static EPositionTrackingDay Convert(PositionTrackingDay positionTrackingDay)
		{
			switch (positionTrackingDay)
			{
				case PositionTrackingDay.Yesterday:
					return EPositionTrackingDay.ePT_Day_Yesterday;
				case PositionTrackingDay.Today:
					return EPositionTrackingDay.ePT_Day_Today;
				case PositionTrackingDay.Anytime:
					return EPositionTrackingDay.ePT_Day_Anytime;
				default:
					throw CreateException(string.Format("Unknown position tracking day: {0}.", positionTrackingDay));
			}
		}

		/// <summary>
		/// Inverse of the converter above; anything else throws.
		/// </summary>
		public static PositionTrackingDay Convert(EPositionTrackingDay positionTrackingDay)
		{
			switch (positionTrackingDay)
			{
				case EPositionTrackingDay.ePT_Day_Yesterday:
					return PositionTrackingDay.Yesterday;
				case EPositionTrackingDay.ePT_Day_Today:
					return PositionTrackingDay.Today;
				case EPositionTrackingDay.ePT_Day_Anytime:
					return PositionTrackingDay.Anytime;
				default:
					throw CreateException(string.Format("Unknown position tracking day: {0}.", positionTrackingDay));
			}
		}

		/// <summary>
		/// The ten durations map one-to-one with the reverse converter below.
		/// </summary>
		public static OrderDuration Convert(eOMDuration omDuration)
		{
			switch (omDuration)
			{
				case eOMDuration.eOM_Day:
					return OrderDuration.Day;
				case eOMDuration.eOM_GTC:
					return OrderDuration.GTC;
				case eOMDuration.eOM_FOK:
					return OrderDuration.FOK;
				case eOMDuration.eOM_IOC:
					return OrderDuration.IOC;
				case eOMDuration.eOM_EOSess:
					return OrderDuration.EOSess;
				case eOMDuration.eOM_PlusX:
					return OrderDuration.PlusX;
				case eOMDuration.eOM_Opg:
					return OrderDuration.Opg;
				case eOMDuration.eOM_Cls:
					return OrderDuration.Cls;
				case eOMDuration.eOM_DTC:
					return OrderDuration.DTC;
				case eOMDuration.eOM_GTC_Futures:
					return OrderDuration.GTC_Futures;
				default:
					throw CreateException(string.Format("Unknown duration - {0}.", omDuration));
			}
		}

		/// <summary>
		/// Extension form of the duration mapping, used when placement data is sent out. An
		/// unlisted value throws.
		/// </summary>
		public static eOMDuration Convert(this OrderDuration duration)
		{
			switch (duration)
			{
				case OrderDuration.Day:
					return eOMDuration.eOM_Day;
				case OrderDuration.GTC:
					return eOMDuration.eOM_GTC;
				case OrderDuration.FOK:
					return eOMDuration.eOM_FOK;
				case OrderDuration.IOC:
					return eOMDuration.eOM_IOC;
				case OrderDuration.EOSess:
					return eOMDuration.eOM_EOSess;
				case OrderDuration.PlusX:
					return eOMDuration.eOM_PlusX;
				case OrderDuration.Opg:
					return eOMDuration.eOM_Opg;
				case OrderDuration.Cls:
					return eOMDuration.eOM_Cls;
				case OrderDuration.DTC:
					return eOMDuration.eOM_DTC;
				case OrderDuration.GTC_Futures:
					return eOMDuration.eOM_GTC_Futures;
				default:
					throw CreateException(string.Format("Unknown duration - {0}.", duration));
			}
		}

		/// <summary>
		/// The four pegs map one-to-one with the reverse converter below.
		/// </summary>
		public static TrailingPeg Convert(eOMTrailingPeg omTrailingPeg)
		{
			switch (omTrailingPeg)
			{
				case eOMTrailingPeg.eOM_TM_None:
					return TrailingPeg.None;
				case eOMTrailingPeg.eOM_TM_PriceInSts:
					return TrailingPeg.PriceInSts;
				case eOMTrailingPeg.eOM_TM_Step:
					return TrailingPeg.Step;
				case eOMTrailingPeg.eOM_TM_StepInSts:
					return TrailingPeg.StepInSts;
				default:
					throw CreateException(string.Format("Unknown trailing peg - {0}.", omTrailingPeg));
			}
		}

		/// <summary>
		/// Inverse of the peg mapping above.
		/// </summary>
		public static eOMTrailingPeg Convert(TrailingPeg trailingPeg)
		{
			switch (trailingPeg)
			{
				case TrailingPeg.None:
					return eOMTrailingPeg.eOM_TM_None;
				case TrailingPeg.PriceInSts:
					return eOMTrailingPeg.eOM_TM_PriceInSts;
				case TrailingPeg.Step:
					return eOMTrailingPeg.eOM_TM_Step;
				case TrailingPeg.StepInSts:
					return eOMTrailingPeg.eOM_TM_StepInSts;
				default:
					throw CreateException(string.Format("Unknown trailing peg - {0}.", trailingPeg));
			}
		}

		/// <summary>
		/// Rebuilds the domain placement data from an ORILib place order. The kind is tested in the
		/// order market, limit, stop, stop-limit, and the TrailingOrder flag picks the trailing
		/// variant for the last three. Every result carries OrderPlacementInterfaceId.None, because
		/// the interface used for placement is not read from the ORILib order.
		/// </summary>
		public static OrderPlacementData Convert(IOMPlaceOrder omPlaceOrder)
		{
			// The raw instruction bits are cast to the ExecuteInstructions flags. Null
			// instructions give 0, so for example an order without instructions is never treated
			// as trailing.
			var executeInstructions = (ExecuteInstructions) (omPlaceOrder.execInstructions != null ? omPlaceOrder.execInstructions.bits : 0);
			var isTrailing = isTrailingOrder(executeInstructions);
			// Market orders are matched before the trailing check and ignore the trailing flag.
			if (omPlaceOrder is IOMPlaceMarketOrder)
			{
				return new MarketOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			var omLimitOrder = omPlaceOrder as IOMPlaceLimitOrder;
			// A plain limit order also carries the visible size and the limit price.
			if (omLimitOrder != null && !isTrailing)
			{
				return new LimitOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, omPlaceOrder.visible_sz, omLimitOrder.limitprice, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			// The trailing limit variant adds the trailing limit price, the converted peg and the
			// trail offset.
			if (omLimitOrder != null && isTrailing)
			{
				return new TrailingLimitOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, omPlaceOrder.visible_sz, omLimitOrder.limitprice, omLimitOrder.traillmtprice, Convert(omLimitOrder.trailpeg), omLimitOrder.trailoffset, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			var omStopOrder = omPlaceOrder as IOMPlaceStopOrder;
			// A plain stop order carries only the stop price; it has no visible size.
			if (omStopOrder != null && !isTrailing)
			{
				return new StopOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, omStopOrder.stopprice, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			// The trailing stop variant adds the trailing stop price and offset but no peg.
			if (omStopOrder != null && isTrailing)
			{
				return new TrailingStopOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, omStopOrder.stopprice, omStopOrder.trailstpprice, omStopOrder.trailoffset, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			var omStopLimitOrder = omPlaceOrder as IOMPlaceStopLimitOrder;
			// A stop-limit order carries both the stop price and the limit price.
			if (omStopLimitOrder != null && !isTrailing)
			{
				return new StopLimitOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, omStopLimitOrder.stopprice, omStopLimitOrder.limitprice, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			// The trailing stop-limit variant carries both base prices, both trailing prices and
			// one shared offset.
			if (omStopLimitOrder != null && isTrailing)
			{
				return new TrailingStopLimitOrderPlacementData(omPlaceOrder.poguid, Convert(omPlaceOrder.side), omPlaceOrder.Symbol, new AccountId(omPlaceOrder.Account.AcctID.gwacctid), omPlaceOrder.size, omStopLimitOrder.stopprice, omStopLimitOrder.limitprice, omStopLimitOrder.trailstpprice, omStopLimitOrder.traillmtprice, omStopLimitOrder.trailoffset, OrderPlacementInterfaceId.None, Convert(omPlaceOrder.duration.duration), executeInstructions, Convert(omPlaceOrder.aggressive), omPlaceOrder.algo_strategy, Convert(omPlaceOrder.speculationtype), Convert(omPlaceOrder.openclose), Convert(omPlaceOrder.extendedSide), omPlaceOrder.locateId);
			}
			// Reached only when the order implements none of the four place-order interfaces.
			throw CreateException("Unknown order type.");
		}

		/// <summary>
		/// Copies transactions in the container's index order. Count is read once into c before the
		/// loop starts.
		/// </summary>
		public static IList<OrderTransaction> Convert(IOMOrderTransactionSortedContainer omOrderTransactions)
		{
			var transactions = new List<OrderTransaction>();
			for (int c = omOrderTransactions.Count, i = 0; i < c; ++i)
			{
				var transaction = Convert(omOrderTransactions[i]);
				transactions.Add(transaction);
			}
			return transactions;
		}

		/// <summary>
		/// Only the transaction id is kept; no other transaction field is copied.
		/// </summary>
		public static OrderTransaction Convert(IOMOrderTransaction omOrderTransaction)
		{
			return new OrderTransaction(omOrderTransaction.transid);
		}

		/// <summary>
		/// Three sides map one-to-one with the reverse converter; any other value throws.
		/// </summary>
		public static OrderSide Convert(eOMOrderSide side)
		{
			switch (side)
			{
				case eOMOrderSide.eOM_OS_Unknown:
					return OrderSide.Unknown;
				case eOMOrderSide.eOM_OS_Buy:
					return OrderSide.Buy;
				case eOMOrderSide.eOM_OS_Sell:
					return OrderSide.Sell;
				default:
					throw CreateException(string.Format("Invalid order side: {0}", side));
			}
		}

		/// <summary>
		/// Extension form used when sending sides out; it mirrors the converter above.
		/// </summary>
		public static eOMOrderSide Convert(this OrderSide side)
		{
			switch (side)
			{
				case OrderSide.Unknown:
					return eOMOrderSide.eOM_OS_Unknown;
				case OrderSide.Buy:
					return eOMOrderSide.eOM_OS_Buy;
				case OrderSide.Sell:
					return eOMOrderSide.eOM_OS_Sell;
				default:
					throw CreateException(string.Format("Invalid order side: {0}", side));
			}
		}

		/// <summary>
		/// The error text for an unmapped value does not include the value itself.
		/// </summary>
		public static eOMCancelOrderInstruction Convert(CancelOrderInstruction cancelOrderInstruction)
		{
			switch (cancelOrderInstruction)
			{
				case CancelOrderInstruction.Normal:
					return eOMCancelOrderInstruction.eOM_COI_Normal;
				case CancelOrderInstruction.PrimitiveOrder:
					return eOMCancelOrderInstruction.eOM_COI_PrimitiveOrder;
				case CancelOrderInstruction.SmartOrder:
					return eOMCancelOrderInstruction.eOM_COI_SmartOrder;
				case CancelOrderInstruction.BracketOrder:
					return eOMCancelOrderInstruction.eOM_COI_BracketOrder;
				default:
					throw CreateException("Unknown cancel order instruction.");
			}
		}

		/// <summary>
		/// Inverse of the mapping above, with the same generic error text.
		/// </summary>
		public static CancelOrderInstruction Convert(eOMCancelOrderInstruction cancelOrderInstruction)
		{
			switch (cancelOrderInstruction)
			{
				case eOMCancelOrderInstruction.eOM_COI_Normal:
					return CancelOrderInstruction.Normal;
				case eOMCancelOrderInstruction.eOM_COI_PrimitiveOrder:
					return CancelOrderInstruction.PrimitiveOrder;
				case eOMCancelOrderInstruction.eOM_COI_SmartOrder:
					return CancelOrderInstruction.SmartOrder;
				case eOMCancelOrderInstruction.eOM_COI_BracketOrder:
					return CancelOrderInstruction.BracketOrder;
				default:
					throw CreateException("Unknown cancel order instruction.");
			}
		}

		/// <summary>
		/// The nineteen ORILib statuses map one-to-one by name, and any other value throws.
		/// Convert(IOMOrderStatus) uses this for the order's ostat.
		/// </summary>
		public static OrderStatus Convert(eOMOrderStat status)
		{
			switch (status)
			{
				case eOMOrderStat.eOM_OS_Unknown:
					return OrderStatus.Unknown;
				case eOMOrderStat.eOM_OS_Opened:
					return OrderStatus.Opened;
				case eOMOrderStat.eOM_OS_Acked:
					return OrderStatus.Acked;
				case eOMOrderStat.eOM_OS_Filled:
					return OrderStatus.Filled;
				case eOMOrderStat.eOM_OS_PartFill:
					return OrderStatus.PartFill;
				case eOMOrderStat.eOM_OS_Cancelled:
					return OrderStatus.Cancelled;
				case eOMOrderStat.eOM_OS_Routed:
					return OrderStatus.Routed;
				case eOMOrderStat.eOM_OS_RoutFail:
					return OrderStatus.RoutFail;
				case eOMOrderStat.eOM_OS_Timeout:
					return OrderStatus.Timeout;
				case eOMOrderStat.eOM_OS_Recovery:
					return OrderStatus.Recovery;
				case eOMOrderStat.eOM_OS_Mod:
					return OrderStatus.Mod;
				case eOMOrderStat.eOM_OS_ModReq:
					return OrderStatus.ModReq;
				case eOMOrderStat.eOM_OS_ModPend:
					return OrderStatus.ModPend;
				case eOMOrderStat.eOM_OS_CxlReq:
					return OrderStatus.CxlReq;
				case eOMOrderStat.eOM_OS_CxlPend:
					return OrderStatus.CxlPend;
				case eOMOrderStat.eOM_OS_CxlFail:
					return OrderStatus.CxlFail;
				case eOMOrderStat.eOM_OS_Working:
					return OrderStatus.Working;
				case eOMOrderStat.eOM_OS_Triggered:
					return OrderStatus.Triggered;
				case eOMOrderStat.eOM_OS_Suspended:
					return OrderStatus.Suspended;
				default:
					throw CreateException(string.Format("Invalid order status: {0}.", status));
			}
		}

		/// <summary>
		/// The six update kinds map one-to-one; anything else throws.
		/// </summary>
		public static OrderStatusUpdate Convert(EOrderStatusUpdate status)
		{
			switch (status)
			{
				case EOrderStatusUpdate.eOM_StatusUpdate_None:
					return OrderStatusUpdate.None;
				case EOrderStatusUpdate.eOM_StatusUpdate_Filled:
					return OrderStatusUpdate.Filled;
				case EOrderStatusUpdate.eOM_StatusUpdate_Success:
					return OrderStatusUpdate.Success;
				case EOrderStatusUpdate.eOM_StatusUpdate_OrderRouted:
					return OrderStatusUpdate.OrderRouted;
				case EOrderStatusUpdate.eOM_StatusUpdate_Failure:
					return OrderStatusUpdate.Failure;
				case EOrderStatusUpdate.eOM_StatusUpdate_Recovery:
					return OrderStatusUpdate.Recovery;
				default:
					throw CreateException(string.Format("Invalid order status update: {0}.", status));
			}
		}

		/// <summary>
		/// The five connection states map one-to-one; anything else throws.
		/// </summary>
		public static AccountConnectionStatus Convert(eOMAccountConnectionStatus connectionStatus)
		{
			switch (connectionStatus)
			{
				case eOMAccountConnectionStatus.eOM_ACS_Disconnected:
					return AccountConnectionStatus.Disconnected;
				case eOMAccountConnectionStatus.eOM_ACS_Conditional:
					return AccountConnectionStatus.Conditional;
				case eOMAccountConnectionStatus.eOM_ACS_Connected:
					return AccountConnectionStatus.Connected;
				case eOMAccountConnectionStatus.eOM_ACS_DegradedConnection:
					return AccountConnectionStatus.DegradedConnection;
				case eOMAccountConnectionStatus.eOM_ACS_Authenticated:
					return AccountConnectionStatus.Authenticated;
				default:
					throw CreateException(string.Format("Invalid connection status: {0}", connectionStatus));
			}
		}

		/// <summary>
		/// None and Unknown both become PlaceOrderInterfaceType.Unknown, so placement data rebuilt
		/// by Convert(IOMPlaceOrder), which always carries None, maps to Unknown.
		/// </summary>
		public static PlaceOrderInterfaceType Convert(this OrderPlacementInterfaceId orderPlacementInterfaceId)
		{
			switch (orderPlacementInterfaceId)
			{
				case OrderPlacementInterfaceId.None:
				case OrderPlacementInterfaceId.Unknown:
					return PlaceOrderInterfaceType.Unknown;
				case OrderPlacementInterfaceId.SOI:
					return PlaceOrderInterfaceType.SOI;
				case OrderPlacementInterfaceId.BRS:
					return PlaceOrderInterfaceType.BRS;
				case OrderPlacementInterfaceId.User:
					return PlaceOrderInterfaceType.User;
				case OrderPlacementInterfaceId.InstantFire:
					return PlaceOrderInterfaceType.InstantFire;
				default:
					throw CreateException(string.Format("Unsupported order placement interface id: {0}.", orderPlacementInterfaceId));
			}
		}

		/// <summary>
		/// The ORILib return type is fully qualified because the domain enum in the parameter has
		/// the same name.
		/// </summary>
		public static ORILib.SmartOrderType Convert(this SmartOrderType smartOrderType)
		{
			switch (smartOrderType)
			{
				case SmartOrderType.Regular:
					return ORILib.SmartOrderType.SmartOrderType_Regular;
				case SmartOrderType.Bracket:
					return ORILib.SmartOrderType.SmartOrderType_Bracket;
				default:
					throw CreateException(string.Format("Unknown smart order type: {0}", smartOrderType));
			}
		}

		/// <summary>
		/// Eight filter values map one-to-one. The error message calls an unmapped value an order
		/// status.
		/// </summary>
		public static eOMOrderStatFilter Convert(OrderStatusFilter statusFilter)
		{
			switch (statusFilter)
			{
				case OrderStatusFilter.None:
					return eOMOrderStatFilter.eOM_OS_Filter_None;
				case OrderStatusFilter.Any:
					return eOMOrderStatFilter.eOM_OS_Filter_Any;
				case OrderStatusFilter.MatchingExact:
					return eOMOrderStatFilter.eOM_OS_Filter_MatchingExact;
				case OrderStatusFilter.Open:
					return eOMOrderStatFilter.eOM_OS_Filter_Open;
				case OrderStatusFilter.Filled:
					return eOMOrderStatFilter.eOM_OS_Filter_Filled;
				case OrderStatusFilter.LiveOrders:
					return eOMOrderStatFilter.eOM_OS_Filter_LiveOrders;
				case OrderStatusFilter.CancelledOrders:
					return eOMOrderStatFilter.eOM_OS_Filter_CancelledOrders;
				case OrderStatusFilter.TriggeredOrders:
					return eOMOrderStatFilter.eOM_OS_Filter_TriggeredOrders;
				default:
					throw CreateException(string.Format("Invalid order status: {0}", statusFilter));
			}
		}

		/// <summary>
		/// Pending and Success both count as acceptable; any other result throws. For example,
		/// eORI_Result_NetworkError with the explanation "x" throws OriResultException("Order
		/// action failed due to network error. Explanation: x").
		/// </summary>
		public static void VerifyOriResult(IOrderRoutingResult operationResult)
		{
			var oriResult = operationResult.result;
			if (oriResult == eORI_RESULT.eORI_Result_Pending || oriResult == eORI_RESULT.eORI_Result_Success)
			{
				return;
			}

			// For a failure result that getOriResultDescription does not list, that call throws
			// OrdPosTrkException first, so the caller sees that exception instead of
			// OriResultException.
			var errorText = new StringBuilder(getOriResultDescription(oriResult));
			// The leading space separates the explanation from the description, which ends in a
			// period.
			errorText.AppendFormat(" Explanation: {0}", operationResult.explanation);

			throw new OriResultException(errorText.ToString());
		}

		/// <summary>
		/// Logs and returns without throwing, so callers write "throw CreateException(...)". The
		/// one-argument overload passes null as the inner exception to both Log.Error and the
		/// exception.
		/// </summary>
		public static OrdPosTrkException CreateException(Exception innerException, string errorText)
		{
			Log.Error(innerException, errorText);
			return new OrdPosTrkException(errorText, innerException);
		}

		public static OrdPosTrkException CreateException(string errorText)
		{
			// Delegates with a null inner exception, so message-only errors are logged as well.
			return CreateException(null, errorText);
		}

		/// <summary>
		/// Wraps an exception met while a subscription is built into the adapter's exception with
		/// the given text; the caller throws the returned object.
		/// </summary>
		public static OrdPosTrkException CreateAndThrow(this Exception innerException, string errorText)
		{
			// Same call as CreateException, with the extended exception as the inner exception, so
			// the error is logged here before the caller throws it.
			return CreateException(innerException, errorText);
		}

		/// <summary>
		/// Returns the provider's accounts that have the Atomic trading interface enabled, in the
		/// order GetAccounts yields them. The result is a list, so enumerating it again does not
		/// query the providers again.
		/// </summary>
		public static IEnumerable<AccountData> GetAllAccounts(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider)
		{
			// Both providers must be ready. This exception is created directly rather than through
			// CreateException, so it is not logged.
			if (!accountProvider.IsDataValid || !astiEnablementsProvider.IsDataComplete)
			{
				throw new OrdPosTrkException("Account provider or ASTI enablements provider are not ready.");
			}

			var accounts = new List<AccountData>();
			foreach (var accountId in accountProvider.GetAccounts())
			{
				if (isAccountEnabled(astiEnablementsProvider, accountId))
				{
					// GetAccount is called once for each enabled id; disabled ids are skipped
					// without being fetched.
					accounts.Add(accountProvider.GetAccount(accountId));
				}
			}

			return accounts;
		}

		/// <summary>
		/// Builds the pending modification, or returns null when there is none. Size and price are
		/// each left null unless the matching bHas flag is set.
		/// </summary>
		private static OrderModificationData convert(IOMC2SModOrder orderModificationData, IOMPlaceOrder order)
		{
			if (orderModificationData == null)
			{
				return null;
			}

			double? priceModification = null;
			decimal? sizeModification = null;

			if (orderModificationData.bHasSize)
			{
				// The size change is read only when bHasSize is set, so a price-only modification
				// keeps sizeModification null.
				sizeModification = orderModificationData.mod_sz;
			}

			// The price field read depends on the order kind. Market and Limit read limitprice,
			// while Stop and StopLimit read stopprice, so for a stop-limit only a stop price
			// change is carried. For example, a limit order with bHasSize true, mod_sz 5,
			// bHasLimitprice true and limitprice 101.5 yields size 5 and price 101.5.
			switch (GetOrderType(order))
			{
				case eOMOrderType.eOM_Market:
				case eOMOrderType.eOM_Limit:
					if (orderModificationData.bHasLimitprice)
					{
						priceModification = orderModificationData.limitprice;
					}
					break;
				case eOMOrderType.eOM_Stop:
					if (orderModificationData.bHasStopprice)
					{
						priceModification = orderModificationData.stopprice;
					}
					break;
				case eOMOrderType.eOM_StopLimit:
					if (orderModificationData.bHasStopprice)
					{
						priceModification = orderModificationData.stopprice;
					}
					break;
				default:
					// Reached when GetOrderType returns eOM_None. It is called a second time here
					// only to build the message.
					throw CreateException(string.Format("Invalid order type: {0}", GetOrderType(order)));
			}

			return new OrderModificationData(sizeModification, priceModification, OrderModificationInterfaceId.None);
		}

		/// <summary>
		/// Both LatestStatusUpdateTime and Time sort by eOM_SC_LatestStatusUpdateTime; every other
		/// criterion maps to its own value.
		/// </summary>
		private static eOMSortCriteria convert(SortingCriterion sortingCriterion)
		{
			switch (sortingCriterion)
			{
				case SortingCriterion.None:
					return eOMSortCriteria.eOM_SC_None;
				case SortingCriterion.Account:
					return eOMSortCriteria.eOM_SC_Account;
				case SortingCriterion.OrderStatus:
					return eOMSortCriteria.eOM_SC_OrderStatus;
				case SortingCriterion.Symbol:
					return eOMSortCriteria.eOM_SC_Symbol;
				case SortingCriterion.Side:
					return eOMSortCriteria.eOM_SC_Side;
				case SortingCriterion.OrderType:
					return eOMSortCriteria.eOM_SC_OrderType;
				case SortingCriterion.OrderedQuantity:
					return eOMSortCriteria.eOM_SC_OrderedQty;
				case SortingCriterion.RemainingQuantity:
					return eOMSortCriteria.eOM_SC_RemainingQty;
				case SortingCriterion.FilledQuantity:
					return eOMSortCriteria.eOM_SC_FilledQty;
				case SortingCriterion.LimitPrice:
					return eOMSortCriteria.eOM_SC_LimitPrice;
				case SortingCriterion.StopPrice:
					return eOMSortCriteria.eOM_SC_StopPrice;
				case SortingCriterion.OrderAckTime:
					return eOMSortCriteria.eOM_SC_OrderAckTime;
				case SortingCriterion.LatestFillTime:
					return eOMSortCriteria.eOM_SC_LatestFillTime;
				case SortingCriterion.LatestStatusUpdateTime:
				case SortingCriterion.Time:
					return eOMSortCriteria.eOM_SC_LatestStatusUpdateTime;
				default:
					throw new ArgumentOutOfRangeException("sortingCriterion");
			}
		}

		/// <summary>
		/// Three directions map one-to-one; anything else throws ArgumentOutOfRangeException.
		/// </summary>
		private static eOMSortOrder convert(SortingOrder sortingOrder)
		{
			switch (sortingOrder)
			{
				case SortingOrder.None:
					return eOMSortOrder.eOM_SO_None;
				case SortingOrder.Ascending:
					return eOMSortOrder.eOM_SO_Ascending;
				case SortingOrder.Descending:
					return eOMSortOrder.eOM_SO_Descending;
				default:
					throw new ArgumentOutOfRangeException("sortingOrder");
			}
		}

		/// <summary>
		/// Gives the text for the six failure results. Pending and Success are filtered out earlier
		/// by VerifyOriResult, and any other value throws here.
		/// </summary>
		private static string getOriResultDescription(eORI_RESULT result)
		{
			switch (result)
			{
				case eORI_RESULT.eORI_Result_NotConnected:
					return "User is not logged on to Order Routing System.";
				case eORI_RESULT.eORI_Result_NetworkError:
					return "Order action failed due to network error.";
				case eORI_RESULT.eORI_Result_UserCanceled:
					return "User hasn't confirmed the action.";
				case eORI_RESULT.eORI_Result_InvalidInputs:
					return "Invalid order action input parameters.";
				case eORI_RESULT.eORI_Result_InterfaceProhibited:
					return "Order type/property/interface is not enabled.";
				case eORI_RESULT.eORI_Result_InternalError:
					return "Order action failed due to internal root cause.";
				default:
					throw CreateException(string.Format("Invalid order result: {0}", result));
			}
		}

		/// <summary>
		/// Business date range of an order query; null when neither bound is given. A missing bound
		/// stays open and the current date is taken as today.
		/// </summary>
		private static IOMBusinessDateRange convertDateRange(IOMFactory omFactory, OrderDate startDate, OrderDate endDate)
		{
			if (startDate == null && endDate == null)
			{
				return null;
			}
			// Only reached when at least one bound is given.
			var dateRange = (IOMBusinessDateRange) omFactory.Create(typeof(IOMBusinessDateRange).GUID);
			QUAREVIAUtils.VerifyNotNull(dateRange, "dateRange");
			// For example, a start date with no end date gives startdt set to that date and enddt
			// set to DateTime.MaxValue, while a missing start date gives DateTime.MinValue.
			dateRange.startdt = startDate == null ? DateTime.MinValue : convertDate(startDate);
			dateRange.enddt = endDate == null ? DateTime.MaxValue : convertDate(endDate);
			return dateRange;
		}

		private static DateTime convertDate(OrderDate orderDate)
		{
			// DateTime.Today is read from the local clock at the moment the filter is built and
			// has its time at midnight. Stored dates are returned as they are, with any time part
			// kept.
			return orderDate.IsCurrentDate ? DateTime.Today : orderDate.Date;
		}

		private static bool isTrailingOrder(ExecuteInstructions executeInstructions)
		{
			// A flag test: the order counts as trailing when the TrailingOrder bit is set,
			// whatever other bits are present.
			return EnumUtil.Contains(executeInstructions, ExecuteInstructions.TrailingOrder);
		}

		private static bool isAccountEnabled(IAstiEnablementsProvider astiEnablementsProvider, AccountId accountId)
		{
			// An account counts as enabled only when the Atomic trading interface is enabled for
			// it.
			return astiEnablementsProvider.IsTradingInterfaceEnabled(TradingInterface.Atomic, accountId);
		}
	}
}
