/*
 * Immutable query filter over orders: an account collection, a symbol, an optional date range, a
 * status filter, an optional index range and an optional parent order id. Every public constructor
 * funnels into one private constructor, which validates the date and index arguments and rejects
 * null accounts or a null symbol. The copy constructor keeps an existing filter and swaps in a new
 * index range. Equals and GetHashCode use all seven properties.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using System.Collections.Generic;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class OrderFilterData : System.IEquatable<OrderFilterData>
	{
		public OrderFilterData(string symbol, AccountId accountId,
			OrderStatusFilter statusFilter)
			: this(symbol, new[] { accountId }, statusFilter)
		{
		}

		/// <summary>
		/// Builds the account collection from the ids and leaves the dates, the index range and the
		/// parent order id null.
		/// </summary>
		public OrderFilterData(string symbol, IEnumerable<AccountId> accountIds,
			OrderStatusFilter statusFilter)
			: this(AccountCollection.FromAccounts(accountIds), symbol, null, null, statusFilter)
		{
		}

		/// <summary>
		/// Copies every field except the index range, which is replaced by the argument, possibly
		/// null.
		/// </summary>
		public OrderFilterData(OrderFilterData orderFilterData, Range<int> indexRange)
			: this(orderFilterData.AccountCollection, orderFilterData.Symbol, orderFilterData.StartDate, orderFilterData.EndDate,
				orderFilterData.OrderStatus, indexRange, orderFilterData.ParentOrderId)
		{
		}

		public OrderFilterData(AccountCollection accountCollection, string symbol, OrderDate startDate, OrderDate endDate,
			OrderStatusFilter orderStatus)
			: this(accountCollection, symbol, startDate, endDate, orderStatus, null, null)
		{
		}

		public OrderFilterData(AccountCollection accountCollection, string symbol, OrderDate startDate, OrderDate endDate,
			OrderStatusFilter orderStatus, string parentOrderId)
			: this(accountCollection, symbol, startDate, endDate, orderStatus, null, parentOrderId)
		{
		}

		private OrderFilterData(AccountCollection accountCollection, string symbol, OrderDate startDate, OrderDate endDate,
			OrderStatusFilter orderStatus, Range<int> indexRange, string parentOrderId)
		{
			// Both dates must be given or both null; a start with no end, or the reverse, fails.
			QUAREVIAUtils.Verify(startDate == null == (endDate == null), "Invalid orders range's dates are specified.");
			// A start marked as the current date requires the end to be current too, so a current
			// start with a past end is rejected.
			QUAREVIAUtils.Verify(startDate == null || !startDate.IsCurrentDate || endDate.IsCurrentDate, "Invalid orders range's dates are specified.");
			// Only two fixed dates are ordered against each other. A fixed start with a current
			// end passes without comparison, and a fixed start ten days after a fixed end fails.
			if (startDate != null && !startDate.IsCurrentDate && !endDate.IsCurrentDate)
				QUAREVIAUtils.Verify(startDate.Date <= endDate.Date, "Invalid orders range's dates are specified.");
			// An index range may be null; when one is given, only its Start is checked, and it
			// must not be negative.
			QUAREVIAUtils.Verify(indexRange == null || indexRange.Start >= 0, "Invalid range of indices.");
			QUAREVIAUtils.VerifyArgumentNotNull(accountCollection, nameof(accountCollection));
			QUAREVIAUtils.VerifyArgumentNotNull(symbol, nameof(symbol));
			AccountCollection = accountCollection;
			Symbol = symbol;
			StartDate = startDate;
			EndDate = endDate;
			OrderStatus = orderStatus;
			IndexRange = indexRange;
			ParentOrderId = parentOrderId;
		}

		public AccountCollection AccountCollection { get; private set; }

		public string Symbol { get; private set; }

		public OrderDate StartDate { get; private set; }

		public OrderDate EndDate { get; private set; }

		public OrderStatusFilter OrderStatus { get; private set; }

		public Range<int> IndexRange { get; private set; }

		public string ParentOrderId { get; private set; }

		public override bool Equals(object other)
		{
			return Equals(other as OrderFilterData);
		}

		public override int GetHashCode()
		{
			int hash = HashCodeUtility.hash(HashCodeUtility.SEED, AccountCollection);
			hash = HashCodeUtility.hash(hash, Symbol);
			hash = HashCodeUtility.hash(hash, StartDate);
			hash = HashCodeUtility.hash(hash, EndDate);
			hash = HashCodeUtility.hash(hash, OrderStatus);
			hash = HashCodeUtility.hash(hash, IndexRange);
			hash = HashCodeUtility.hash(hash, ParentOrderId);
			return hash;
		}

		public override string ToString()
		{
			return new ToStringUtility(typeof(OrderFilterData))
				.Append("AccountCollection", AccountCollection)
				.Append("Symbol", Symbol)
				.Append("StartDate", StartDate)
				.Append("EndDate", EndDate)
				.Append("OrderStatus", OrderStatus)
				.Append("IndexRange", IndexRange)
				.Append("ParentOrderId", ParentOrderId)
				.ToString();
		}

		public bool Equals(OrderFilterData other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Symbol is called directly because the constructor rejects a null symbol; nullable
			// members go through object.Equals or string.Equals, so two nulls compare equal.
			return
				Symbol.Equals(other.Symbol) &&
				AccountCollection.Equals(other.AccountCollection) &&
				object.Equals(StartDate, other.StartDate) &&
				object.Equals(EndDate, other.EndDate) &&
				OrderStatus == other.OrderStatus &&
				object.Equals(IndexRange, other.IndexRange) &&
				string.Equals(ParentOrderId, other.ParentOrderId);
		}
	}
}
