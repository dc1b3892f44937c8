using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	/// <summary>
	/// Volume data in Depth of Market service
	/// </summary>
	public sealed class VolumeData
	{
		/// <summary>The empty volume data</summary>
		public static VolumeData Empty = new VolumeData(0, double.NaN, 0);

		/// <summary>Constructor</summary>
		/// <param name="priceType">Price type</param>
		/// <param name="price">Price</param>
		/// <param name="volume">Volume</param>
		public VolumeData(PriceType priceType, double price, decimal volume)
		{
			// Values are stored unchecked. Empty uses price type 0, a NaN price and zero volume.
			PriceType = priceType;
			Price = price;
			Volume = volume;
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
		/// To string snapshot values
		/// </summary>
		public override string ToString()
		{
			// There is no Equals override, so two instances compare by reference. A NaN price
			// would never compare equal to itself in any case.
			return new ToStringUtility(typeof (VolumeData))
				.Append("Type", PriceType)
				.Append("Price", Price)
				.Append("Volume", Volume)
				.ToString();
		}
	}
}
