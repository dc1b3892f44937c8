/*
 * Holds the colors used to paint trading cells (buy, sell, custom bid and ask, implied,
 * working-at-best and aggressive) as one expandable style object. Each writable color goes through
 * UpdateProperty in its setter, and Reset and Assign set every writable color through those
 * setters inside one BeginEdit/EndEdit bracket. The aggressive color is the special case: its
 * setter also derives a second, read-only color for the suppression range, so that color is never
 * set on its own and follows every change to AggressiveColor.
 */
namespace QUAREVIA.Monitor.UI.Domain
{
	using System.ComponentModel;
	using System.Drawing;

	using QUAREVIA.Framework.UI.Controls.Utility;

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class GlobalTradingPreferencesStyle : ControlStyleBase
	{
		public static readonly Color DefaultBuyCellBackground = Color.FromArgb(0, 128, 0);
		public static readonly Color DefaultSellCellBackground = Color.FromArgb(255, 0, 0);
		public static readonly Color DefaultCustomBidCellBackground = Color.FromArgb(204, 255, 205);
		public static readonly Color DefaultCustomAskCellBackground = Color.FromArgb(255, 204, 204);
		public static readonly Color DefaultAggressiveColor = Color.FromArgb(255, 222, 0);
		public static readonly Color DefaultImpliedAskColor = Color.FromArgb(220, 97, 97);
		public static readonly Color DefaultImpliedBidColor = Color.FromArgb(94, 215, 96);
		public static readonly Color DefaultCustomInsideMarketColor = Color.White;
		public static readonly Color DefaultWorkingBuyAtBestBidColor = Color.FromArgb(102, 255, 255);
		public static readonly Color DefaultWorkingSellAtBestAskColor = Color.FromArgb(255, 204, 0);

		/// <summary>
		/// A brightness at or above this value shifts the derived suppression-range color by the
		/// negative offset; a brightness below it shifts it by the positive offset.
		/// </summary>
		private const int BRIGHTNESS_THRESHOLD_FOR_AGGRESSIVE_COLOR = 60;
		private const int BRIGHTNESS_OFFSET_FOR_AGGRESSIVE_COLOR = 20;

		private Color _buyCellColor = DefaultBuyCellBackground;
		private Color _sellCellColor = DefaultSellCellBackground;
		private Color _customBidCellColor = DefaultCustomBidCellBackground;
		private Color _customAskCellColor = DefaultCustomAskCellBackground;

		/// <summary>
		/// Has no initializer; it and _aggressiveColor stay at default(Color) until initialize runs
		/// the AggressiveColor setter from the constructor.
		/// </summary>
		private Color _insideSuppressionRangeAggressiveColor;
		private Color _aggressiveColor;

		private Color _workingBuyAtBestBidColor = DefaultWorkingBuyAtBestBidColor;
		private Color _workingSellAtBestAskColor = DefaultWorkingSellAtBestAskColor;
		private Color _impliedAskColor = DefaultImpliedAskColor;
		private Color _impliedBidColor = DefaultImpliedBidColor;

		public GlobalTradingPreferencesStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
			initialize();
		}

		/// <summary>
		/// Chains to the parent-style constructor with null, so initialize still runs and both
		/// aggressive colors are filled.
		/// </summary>
		public GlobalTradingPreferencesStyle() : this(null)
		{
		}

		public Color SellCellColor
		{
			get { return _sellCellColor; }
			set { UpdateProperty(ref _sellCellColor, value); }
		}

		public Color BuyCellColor
		{
			get { return _buyCellColor; }
			set { UpdateProperty(ref _buyCellColor, value); }
		}

		public Color CustomBidCellColor
		{
			get { return _customBidCellColor; }
			set { UpdateProperty(ref _customBidCellColor, value); }
		}

		public Color CustomAskCellColor
		{
			get { return _customAskCellColor; }
			set { UpdateProperty(ref _customAskCellColor, value); }
		}

		/// <summary>
		/// Read-only; its only writer is the AggressiveColor setter.
		/// </summary>
		public Color InsideSuppressionRangeAggressiveColor
		{
			get { return _insideSuppressionRangeAggressiveColor; }
		}

		public Color ImpliedAskColor
		{
			get { return _impliedAskColor; }
			set { UpdateProperty(ref _impliedAskColor, value); }
		}

		public Color ImpliedBidColor
		{
			get { return _impliedBidColor; }
			set { UpdateProperty(ref _impliedBidColor, value); }
		}

		public Color AggressiveColor
		{
			get { return _aggressiveColor; }
			set
			{
				Color aggressiveColor = value;

				int brightness = ColorUtilities.GetBrightness(aggressiveColor);
				// Picks the direction of the brightness shift: for example, a brightness of 75
				// gives an offset of -20, while a brightness of 40 gives +20.
				int colorChangeBrightnessOffset = brightness >= BRIGHTNESS_THRESHOLD_FOR_AGGRESSIVE_COLOR ?
					-BRIGHTNESS_OFFSET_FOR_AGGRESSIVE_COLOR :
					BRIGHTNESS_OFFSET_FOR_AGGRESSIVE_COLOR;
				// The derived color is written before UpdateProperty, so it is already current
				// when that call runs.
				_insideSuppressionRangeAggressiveColor =
					aggressiveColor.ChangeBrightness(colorChangeBrightnessOffset);

				UpdateProperty(ref _aggressiveColor, value);
			}
		}

		/// <summary>
		/// Has no field or setter; it always returns the white default, and Reset and Assign leave
		/// it out.
		/// </summary>
		public Color CustomInsideMarketColor
		{
			get { return DefaultCustomInsideMarketColor; }
		}

		public Color WorkingBuyAtBestBidColor
		{
			get { return _workingBuyAtBestBidColor; }
			set { UpdateProperty(ref _workingBuyAtBestBidColor, value); }
		}

		public Color WorkingSellAtBestAskColor
		{
			get { return _workingSellAtBestAskColor; }
			set { UpdateProperty(ref _workingSellAtBestAskColor, value); }
		}

		public override void Reset()
		{
			BeginEdit();
			SellCellColor = DefaultSellCellBackground;
			BuyCellColor = DefaultBuyCellBackground;
			CustomBidCellColor = DefaultCustomBidCellBackground;
			CustomAskCellColor = DefaultCustomAskCellBackground;

			WorkingBuyAtBestBidColor = DefaultWorkingBuyAtBestBidColor;
			WorkingSellAtBestAskColor = DefaultWorkingSellAtBestAskColor;

			// Setting AggressiveColor through its setter also restores the derived
			// suppression-range color.
			AggressiveColor = DefaultAggressiveColor;
			ImpliedAskColor = DefaultImpliedAskColor;
			ImpliedBidColor = DefaultImpliedBidColor;
			EndEdit(true);
		}

		/// <summary>
		/// Copies every writable color from other through the setters; the suppression-range color
		/// is not copied but recomputed from the copied AggressiveColor.
		/// </summary>
		public void Assign(GlobalTradingPreferencesStyle other)
		{
			BeginEdit();
			SellCellColor = other.SellCellColor;
			BuyCellColor = other.BuyCellColor;
			CustomBidCellColor = other.CustomBidCellColor;
			CustomAskCellColor = other.CustomAskCellColor;

			WorkingBuyAtBestBidColor = other.WorkingBuyAtBestBidColor;
			WorkingSellAtBestAskColor = other.WorkingSellAtBestAskColor;

			AggressiveColor = other.AggressiveColor;
			ImpliedAskColor = other.ImpliedAskColor;
			ImpliedBidColor = other.ImpliedBidColor;
			EndEdit(true);
		}

		private void initialize()
		{
			AggressiveColor = DefaultAggressiveColor;
		}
	}
}
