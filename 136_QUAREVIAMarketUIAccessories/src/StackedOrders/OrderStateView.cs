/*
 * Row model for the stacked orders grid: wraps an IOrderState with display strings supplied
 * through RequestOrderInfoEventArgs, and keeps user edits to size and price apart from the values
 * received. Size and Price return the edit when there is one, and Reset or a reinitialization
 * drops it. MergeToDataSource brings an existing row list up to date from a freshly built one,
 * using Equals to decide whether a row's received values changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders
{
	internal sealed class OrderStateView : IEquatable<OrderStateView>
	{
		private OrderInfoIconData _infoIconData;

		/// <summary>
		/// These fields hold the received values; the _modified fields stay null until the grid
		/// sets Size or Price.
		/// </summary>
		private string _filledSize;
		private string _remainSize;
		private string _modifiedRemainSize;

		private string _price;
		private string _modifiedPrice;

		public OrderStateView(RequestOrderInfoEventArgs orderInfoArgs, string accountName)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(orderInfoArgs, "orderState");

			initialize(orderInfoArgs.Order, orderInfoArgs.OrderInfoIconData, orderInfoArgs.OrderTypeIcon,
				orderInfoArgs.Price, orderInfoArgs.Size, orderInfoArgs.FilledSize, orderInfoArgs.OrderTypeString, orderInfoArgs.OrderSideString, accountName, orderInfoArgs.IsAllowedToModifyOrder);
		}

		public Image InfoIcon
		{
			get
			{
				return _infoIconData.OrderInfoIcon;
			}
		}

		public Image Icon
		{
			get;
			private set;
		}

		public string Side
		{
			get;
			private set;
		}

		/// <summary>
		/// Setting any value, even one equal to the received size, marks the row as modified; only
		/// Reset or initialize clears the edit.
		/// </summary>
		public string Size
		{
			get
			{
				return _modifiedRemainSize ?? _remainSize;
			}
			set
			{
				_modifiedRemainSize = value;
			}
		}

		public string SizeDisplay
		{
			get
			{
				string sizeText = Size;

				// The filled amount is appended only to an unedited size: size "5" with filled "3"
				// shows "5(3F)", and after the size is edited to "4" it shows "4".
				if (IsSizeModified || String.IsNullOrEmpty(_filledSize))
				{
					return sizeText;
				}

				return String.Format("{0}({1}F)", sizeText, _filledSize);
			}
		}

		public string At
		{
			get
			{
				return "@";
			}
		}

		public string Price
		{
			get
			{
				return _modifiedPrice ?? _price;
			}
			set
			{
				_modifiedPrice = value;
			}
		}

		public string Type
		{
			get;
			private set;
		}

		public IOrderState OrderState
		{
			get;
			private set;
		}

		public string AccountName
		{
			get;
			private set;
		}

		public bool IsAllowedToModifyOrder
		{
			get;
			private set;
		}

		/// <summary>
		/// Every order without a placed order gets the empty Id, which the merge never matches, so
		/// such rows are replaced on each merge.
		/// </summary>
		public string Id
		{
			get
			{
				if (OrderState.PlacedOrder == null)
				{
					return String.Empty;
				}

				return OrderState.PlacedOrder.ClientId;
			}
		}

		public bool IsSizeModified
		{
			get
			{
				return _modifiedRemainSize != null;
			}
		}

		public bool IsModified
		{
			get
			{
				return IsSizeModified || _modifiedPrice != null;
			}
		}

		public void Reset()
		{
			_modifiedRemainSize = null;
			_modifiedPrice = null;
		}

		/// <summary>
		/// Updates dataSource in place so the grid keeps its bound row objects. Rows whose Id is
		/// missing from updateFromList are removed first, new Ids are appended, and changed rows
		/// are reinitialized. Returns true if any of these happened. Rows with an empty Id are always
		/// replaced. A duplicate non-empty Id in either list makes createIdIndex throw.
		/// </summary>
		public static bool MergeToDataSource(List<OrderStateView> dataSource, List<OrderStateView> updateFromList)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataSource, "dataSource");
			QUAREVIAUtils.VerifyArgumentNotNull(updateFromList, "updateFromList");

			bool isChanged = false;

			Dictionary<string, OrderStateView> updateFromListIndex = createIdIndex(updateFromList);
			// Runs before dataSourceIndex is built, so that index covers only the surviving rows.
			Int32 removedCount = dataSource.RemoveAll(order => !updateFromListIndex.ContainsKey(order.Id));
			if (removedCount > 0)
			{
				isChanged = true;
			}

			Dictionary<string, OrderStateView> dataSourceIndex = createIdIndex(dataSource);

			// Example: dataSource rows A, B and update list B', C give A removed, B reinitialized
			// from B' if they differ, and C appended, so the result is [B, C] and true.
			foreach (OrderStateView orderInfo in updateFromList)
			{
				OrderStateView data;

				if (!dataSourceIndex.TryGetValue(orderInfo.Id, out data))
				{
					dataSource.Add(orderInfo);
					isChanged = true;
				}
				else if (!data.Equals(orderInfo))
				{
					// Reinitializing keeps the same row object but clears any pending size or
					// price edit; orderInfo is newly built, so its Price and Size are its received
					// values.
					data.initialize(orderInfo.OrderState, orderInfo._infoIconData, orderInfo.Icon,
						 orderInfo.Price, orderInfo.Size, orderInfo._filledSize, orderInfo.Type, orderInfo.Side, orderInfo.AccountName, orderInfo.IsAllowedToModifyOrder);
					isChanged = true;
				}
				else
				{
					// An equal row keeps its edits; only the OrderState reference is refreshed,
					// and that alone does not count as a change.
					data.OrderState = orderInfo.OrderState;
				}
			}

			return isChanged;
		}

		#region IEquatable<OrderStateView> Members

		public bool Equals(OrderStateView other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Compares received values only, not edits, so a row being edited still equals its
			// fresh counterpart and keeps the edit through a merge.
			return Id == other.Id
				&& this.OrderState.Side == other.OrderState.Side
				&& this._remainSize == other._remainSize
				&& this._price == other._price
				&& IsAllowedToModifyOrder == other.IsAllowedToModifyOrder
				&& this._infoIconData.IsOrderHang == other._infoIconData.IsOrderHang
				&& this.OrderState.Type == other.OrderState.Type
				&& this.OrderState.FillSize == other.OrderState.FillSize
				&& Object.Equals(this.OrderState.AccountId, other.OrderState.AccountId);
		}

		#endregion

		#region Object's Methods

		public override bool Equals(object obj)
		{
			return Equals(obj as OrderStateView);
		}

		public override Int32 GetHashCode()
		{
			Int32 hash = HashCodeUtility.SEED;
			hash = HashCodeUtility.hash(hash, Id);
			hash = HashCodeUtility.hash(hash, OrderState.Side);
			hash = HashCodeUtility.hash(hash, OrderState.RemainSize); // original order size
			hash = HashCodeUtility.hash(hash, Price);
			hash = HashCodeUtility.hash(hash, OrderState.Type);
			hash = HashCodeUtility.hash(hash, OrderState.FillSize);
			hash = HashCodeUtility.hash(hash, IsAllowedToModifyOrder);
			hash = HashCodeUtility.hash(hash, _infoIconData.IsOrderHang);
			return HashCodeUtility.hash(hash, OrderState.AccountId);
		}

		#endregion

		/// <summary>
		/// Sets every field and nulls both edit fields, so a reinitialized row starts unmodified.
		/// </summary>
		private void initialize(IOrderState orderState, OrderInfoIconData infoIconData, Image icon, string price, string remainSize, string filledSize, string orderTypeText, string orderSideText, string accountName, bool isAllowedToModifyOrder)
		{
			OrderState = orderState;
			_infoIconData = infoIconData;
			Icon = icon;
			_remainSize = remainSize;
			_modifiedRemainSize = null;
			_filledSize = filledSize;
			_price = price;
			_modifiedPrice = null;
			Type = orderTypeText;
			Side = orderSideText;
			AccountName = accountName;
			IsAllowedToModifyOrder = isAllowedToModifyOrder;
		}

		private static Dictionary<string, OrderStateView> createIdIndex(List<OrderStateView> list)
		{
			// Keys are compared ordinally; empty Ids are skipped, so they never match.
			Dictionary<string, OrderStateView> index = new Dictionary<string, OrderStateView>(list.Count, StringComparer.Ordinal);
			foreach (OrderStateView info in list)
			{
				if (String.IsNullOrEmpty(info.Id))
				{
					continue;
				}

				index.Add(info.Id, info);
			}

			return index;
		}
	}
}
