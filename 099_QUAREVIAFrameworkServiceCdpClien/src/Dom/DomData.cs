using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	/// <summary>
	/// Represents a Marketing Datum for  the Depth of Market (DOM)
	/// </summary>
	public sealed class DomData
	{
		/// <summary>The empty Depth of market data</summary>
		public static readonly DomData Empty = new DomData(0, 0, 0, QUAREVIAEpoch.EARLIEST_TIME, null, null, null, null,
			false, QUAREVIAEpoch.EARLIEST_TIME);

		/// <summary>Constructor</summary>
		/// <param name="priceType">See <see cref="PriceType"/> for details</param>
		/// <param name="price">Depth of Market price</param>
		/// <param name="volume">Depth of Market volume</param>
		/// <param name="time">DOM Timestamp in UTC time </param>
		/// <param name="exchangeOrderId">Order specific data</param>
		/// <param name="exchangeOrderIdString">Order specific data</param>
		/// <param name="orderVolume">Order specific data</param>
		/// <param name="orderContributorId">Order specific data</param>
		/// <param name="isOrderImplied">Order specific data</param>
		/// <param name="orderTime">Order specific data</param>
		public DomData(PriceType priceType, double price, decimal volume, DateTime time,
			ulong? exchangeOrderId, string exchangeOrderIdString, decimal? orderVolume, int? orderContributorId,
			bool isOrderImplied, DateTime orderTime)
		{
			// Values are stored unchecked. Empty uses zero price and volume, EARLIEST_TIME for
			// both times and no order data.
			PriceType = priceType;
			Price = price;
			Volume = volume;
			Time = time;
			ExchangeOrderId = exchangeOrderId;
			// A null order id string is stored as string.Empty, so ExchangeOrderIdString is never
			// null.
			ExchangeOrderIdString = exchangeOrderIdString ?? string.Empty;
			OrderVolume = orderVolume;
			OrderContributorId = orderContributorId;
			IsOrderImplied = isOrderImplied;
			OrderTime = orderTime;
		}

		/// <summary>
		/// Getter for PriceType
		/// </summary>
		public PriceType PriceType { get; private set; }

		/// <summary>
		/// Getter Price
		/// </summary>
		public double Price { get; private set; }

		/// <summary>
		/// Getter for Volume
		/// </summary>
		public decimal Volume { get; private set; }

		/// <summary>
		/// Timestamp in UTC time
		/// </summary>
		public DateTime Time { get; private set; }

		/// <summary>
		/// Getter for ExchangeOrderId
		/// </summary>
		/// <value>The exchange order id.</value>
		public ulong? ExchangeOrderId { get; private set; }

		/// <summary>
		/// Getter for ExchangeOrderIdString
		/// </summary>
		public string ExchangeOrderIdString { get; private set; }

		/// <summary>
		/// Getter for OrderVolume
		/// </summary>
		public decimal? OrderVolume { get; private set; }

		/// <summary>
		/// Getter for OrderContributorId
		/// </summary>
		public int? OrderContributorId { get; private set; }

		/// <summary>
		/// Getter for IsOrderImplied
		/// </summary>
		public bool IsOrderImplied { get; private set; }

		/// <summary>
		/// Getter for OrderTime
		/// </summary>
		public DateTime OrderTime { get; private set; }

		/// <summary>
		/// To string snapshot values
		/// </summary>
		public override string ToString()
		{
			// The text output leaves out ExchangeOrderIdString. There is no Equals override here,
			// so two instances compare by reference.
			return new ToStringUtility(typeof (DomData))
				.Append("Time", Time)
				.Append("Type", PriceType)
				.Append("Price", Price)
				.Append("Volume", Volume)
				.Append("ExchangeOrderId", ExchangeOrderId)
				.Append("OrderVolume", OrderVolume)
				.Append("OrderContributorId", OrderContributorId)
				.Append("IsOrderImplied", IsOrderImplied)
				.Append("OrderTime", OrderTime)
				.ToString();
		}
	}
}
