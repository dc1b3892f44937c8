using System.Drawing;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// Data about Order Info
	/// </summary>
	public class OrderInfoIconData
	{
		#region Public/internal member

		/// <summary>
		/// Gets or sets Order Info Icon that may be used to indicate additional, special order details
		/// </summary>
		public Image OrderInfoIcon { get; set; }

		/// <summary>
		/// Gets or sets information whether an Order is a hang order
		/// </summary>
		public bool IsOrderHang { get; set; }

		#endregion
	}
}
