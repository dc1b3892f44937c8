using System.Drawing;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// This class is for Pair Colors (BackGround and Foreground) for Detailed DOM DataGridView
	/// </summary>
	public sealed class DetailedDomColorSettings
	{
		/// <summary>
		/// Volume Ask Column BackGround color
		/// </summary>
		public Color VolumeAskBackgroundColor;

		/// <summary>
		/// Volume Ask Column Text color
		/// </summary>
		public Color VolumeAskTextColor;

		/// <summary>
		/// Volume Bid Column BackGround color
		/// </summary>
		public Color VolumeBidBackgroundColor;

		/// <summary>
		/// Volume Bid Column Text color
		/// </summary>
		public Color VolumeBidTextColor;

		/// <summary>
		/// Queue Ask Column Font color
		/// </summary>
		public Color QueueAskFontColor;

		/// <summary>
		/// Queue In Market Column Font color
		/// </summary>
		public Color QueueInMarketFontColor;

		/// <summary>
		/// Queue Bid Column Font color
		/// </summary>
		public Color QueueBidFontColor;

		/// <summary>
		/// Queue Ask Column BackGround color
		/// </summary>
		public Color QueueAskBackgroundColor;

		/// <summary>
		/// Queue Bid Column BackGround color
		/// </summary>
		public Color QueueBidBackgroundColor;

		/// <summary>
		/// DOM Ask Column BackGround color
		/// </summary>
		public Color DomAskBackgroundColor;

		/// <summary>
		/// DOM In Market Column BackGround color
		/// </summary>		
		public Color DomInMarketBackgroundColor;

		/// <summary>
		/// DOM Bid Column BackGround color
		/// </summary>
		public Color DomBidBackgroundColor;
	}
}
