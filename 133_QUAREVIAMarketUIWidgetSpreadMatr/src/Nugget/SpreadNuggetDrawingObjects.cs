using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Thermometer;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	/// <summary>
	/// Holds the fonts, brushes, pens and cached images used to paint spread nuggets; one brush and
	/// one pen are recolored on each request and shared by every getter.
	/// </summary>
	internal sealed class SpreadNuggetDrawingObjects : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SpreadNuggetDrawingObjects"/> class.
		/// </summary>
		/// <param name="style">The style.</param>
		public SpreadNuggetDrawingObjects(SpreadNuggetStyle style)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(style, "style");

			_style = style;

			// Built from the generic typographic format so no extra spacing is added around the
			// position text.
			_ordersPositionStringFormat = new StringFormat(StringFormat.GenericTypographic);
			_ordersPositionStringFormat.Alignment = StringAlignment.Center;
			_ordersPositionStringFormat.LineAlignment = StringAlignment.Center;
			_ordersPositionStringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			_ordersPositionStringFormat.Trimming = StringTrimming.EllipsisCharacter;

			// The fonts must exist before the label cache is created, since the cache reads them
			// through this object.
			initialize();

			_symbolLabelImageCache = new SymbolLabelImageCache(this);
		}

		/// <summary>
		/// Applies the style changes.
		/// </summary>
		internal void ApplyStyleChanges()
		{
			// Old fonts and delta images are disposed before new ones are built from the changed
			// style; the shared brush, pen and label cache survive.
			disposeUpdatableObjects();

			initialize();
		}

		/// <summary>
		/// Gets the delta sign image.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="color">The color.</param>
		/// <returns></returns>
		public Image GetDeltaSignImage(Graphics g, Color color)
		{
			Image image;
			// The cache is checked first, so a null graphics is accepted when the color was drawn
			// before.
			if (_deltaSignImages.TryGetValue(color, out image))
			{
				return image;
			}
			QUAREVIAUtils.VerifyArgumentNotNull(g, "g");

			Size size = SpreadNuggetPaint.MeasureDeltaSignChar(g, PriceTypeLabelFont);

			Rectangle bounds = new Rectangle(Point.Empty, size);

			// One extra pixel on each side keeps the glyph edge from being cut off.
			image = new Bitmap(size.Width + 1, size.Height + 1, g);
			using (Graphics localGraphics = Graphics.FromImage(image))
			{
				SpreadNuggetPaint.DrawText(localGraphics, DELTA_SIGN_CHAR, PriceTypeLabelFont, bounds, getSolidBrush(color), false);
			}

			_deltaSignImages.Add(color, image);
			return image;
		}

		/// <summary>
		/// Gets the price type label font.
		/// </summary>
		public Font PriceTypeLabelFont { [DebuggerStepThrough] get { return _priceTypeLabelFont; } }

		/// <summary>
		/// Gets the bid/ask indicator font.
		/// </summary>
		public Font PriceFont
		{
			[DebuggerStepThrough]
			get { return _priceFont; }
		}

		/// <summary>
		/// Gets the trading buttons font.
		/// </summary>
		public Font TradingButtonsFont { [DebuggerStepThrough] get { return _tradingButtonsFont; } }

		/// <summary>
		/// Gets the traded volume font.
		/// </summary>
		public Font TradedVolumeFont { [DebuggerStepThrough] get { return _tradedVolumeFont; } }

		/// <summary>
		/// Gets the symbol label font.
		/// </summary>
		/// <param name="tradingEntityType">Type of the trading entity.</param>
		/// <returns></returns>
		public Font GetSymbolLabelFont(TradingEntityType tradingEntityType)
		{
			switch (tradingEntityType)
			{
				case TradingEntityType.Outright:
					return _outrightSymbolLabelFont;
				case TradingEntityType.Spread:
					return _spreadSymbolLabelFont;
				// Any type other than outright falls back to the spread font.
				default:
					return _spreadSymbolLabelFont;
			}
		}

		/// <summary>
		/// Gets the explicit volume bar brush.
		/// </summary>
		public Brush ExplicitVolumeShadingBrush
		{
			get
			{
				return getSolidBrush(_style.ExplicitVolumeShadingColor);
			}
		}

		/// <summary>
		/// Gets the implied volume bar brush.
		/// </summary>
		public Brush ImpliedVolumeShadingBrush
		{
			get
			{
				return getSolidBrush(_style.ImpliedVolumeShadingColor);
			}
		}

		/// <summary>
		/// Gets the background brush.
		/// </summary>
		public Brush BackgroundBrush
		{
			get { return getSolidBrush(_style.BackgroundColor); }
		}

		/// <summary>
		/// Gets the down indicator brush.
		/// </summary>
		public Brush DownIndicatorBrush
		{
			get { return getSolidBrush(_style.DownIndicatorColor); }
		}

		/// <summary>
		/// Gets the up indicator brush.
		/// </summary>
		public Brush UpIndicatorBrush
		{
			get { return getSolidBrush(_style.UpIndicatorColor); }
		}

		/// <summary>
		/// Gets the thermometer price brush.
		/// </summary>
		public Brush ThermometerPriceBrush
		{
			get { return getSolidBrush(_style.ThermometerPriceColor); }
		}

		/// <summary>
		/// Gets the thermometer split market brush.
		/// </summary>
		public Brush ThermometerSplitMarketBrush
		{
			get { return getSolidBrush(_style.ThermometerSplitMarketColor); }
		}


		/// <summary>
		/// Gets the disabled nugget overlay brush.
		/// </summary>
		public Brush DisabledNuggetOverlayBrush
		{
			get { return getSolidBrush(_style.DisabledNuggetOverlayColor); }
		}

		/// <summary>
		/// Gets the price (bid/ask indicator) brush.
		/// </summary>
		public Brush PriceBrush
		{
			get { return getSolidBrush(_style.PriceColor); }
		}

		/// <summary>
		/// Gets the price type label brush.
		/// </summary>
		public Brush PriceTypeLabelBrush
		{
			get { return getSolidBrush(_style.PriceTypeLabelColor); }
		}

		/// <summary>
		/// Gets the price type label highlighted brush.
		/// </summary>
		public Brush PriceTypeLabelHighlightedBrush
		{
			get { return getSolidBrush(_style.PriceTypeLabelHighlightedColor); }
		}

		/// <summary>
		/// Gets the button inactive text brush.
		/// </summary>
		public Brush ButtonInactiveTextBrush
		{
			get { return getSolidBrush(_style.ButtonInactiveTextColor); }
		}

		/// <summary>
		/// Gets the button active text brush.
		/// </summary>
		public Brush ButtonActiveTextBrush
		{
			get { return getSolidBrush(_style.ButtonActiveTextColor); }
		}

		/// <summary>
		/// Gets the cell background brush.
		/// </summary>
		/// <param name="buttonFaceColorScheme">The button face color scheme.</param>
		/// <param name="workingOrdersState">State of the working orders.</param>
		/// <returns></returns>
		public Brush GetCellBackgroundBrush(ButtonFaceColorScheme buttonFaceColorScheme, WorkingOrdersState workingOrdersState)
		{
			return getSolidBrush(_style.GetButtonFaceColor(buttonFaceColorScheme, workingOrdersState));
		}

		/// <summary>
		/// Gets the net change background brush.
		/// </summary>
		/// <param name="netChangeType">Type of the net change.</param>
		/// <returns></returns>
		public Brush GetNetChangeBackgroundBrush(NetChangeType netChangeType)
		{
			Color color = _style.GetNetChangeColors(netChangeType).BackColor;
			// Goes through GetBrush, so an empty net change back color yields null and callers
			// must handle that.
			return GetBrush(color);
		}

		/// <summary>
		/// Gets the button text brush.
		/// </summary>
		/// <param name="backColor">Color of the back.</param>
		/// <param name="isInactive">if set to <c>true</c> [is inactive].</param>
		/// <param name="isColored">if set to <c>true</c> [is colored].</param>
		/// <returns></returns>
		public Brush GetButtonTextBrush(Color backColor, bool isInactive, bool isColored)
		{
			if (isColored)
			{
				// Colored buttons choose text color from the back color; inactive and active use
				// different rules.
				if (isInactive)
				{
					return getSolidBrush(_style.GetActiveTextColor(backColor));
				}
				return getSolidBrush(_style.GetBlackWhiteActiveTextColor(backColor));
			}

			if (isInactive)
			{
				return ButtonInactiveTextBrush;
			}
			return ButtonActiveTextBrush;
		}

		/// <summary>
		/// Gets the traded volume bar brush.
		/// </summary>
		public Brush TradedVolumeBarBrush
		{
			get
			{
				return getSolidBrush(_style.TradedVolumeBarColor);
			}
		}

		/// <summary>
		/// Gets the traded volume text brush.
		/// </summary>
		public Brush TradedVolumeTextBrush
		{
			get
			{
				return getSolidBrush(_style.TradedVolumeTextColor);
			}
		}

		/// <summary>
		/// Gets the symbol label back brush.
		/// </summary>
		/// <param name="tradingEntityType">Type of the trading entity.</param>
		/// <returns></returns>
		public Brush GetSymbolLabelBackBrush(TradingEntityType tradingEntityType)
		{
			return getSolidBrush(_style.GetSymbolLabelBackColor(tradingEntityType));
		}

		/// <summary>
		/// Gets the outright commodity fore brush.
		/// </summary>
		public Brush OutrightCommodityForeBrush
		{
			get
			{
				return getSolidBrush(_style.OutrightCommodityForeColor);
			}
		}

		/// <summary>
		/// Gets the symbol label fore brush.
		/// </summary>
		/// <param name="tradingEntityType">Type of the trading entity.</param>
		/// <returns></returns>
		public Brush GetSymbolLabelForeBrush(TradingEntityType tradingEntityType)
		{
			return getSolidBrush(_style.GetSymbolLabelForeColor(tradingEntityType));
		}

		/// <summary>
		/// Gets the back brush of the orders position.
		/// </summary>
		/// <param name="positionType">Order position type.</param>
		/// <returns></returns>
		public Brush GetOrdersPositionBackBrush(OrdersPositionType positionType)
		{
			Color color = _style.GetOrdersPositionBackColor(positionType);
			// An empty color means no back fill, signalled by null instead of a brush.
			if (color.IsEmpty)
			{
				return null;
			}
			return getSolidBrush(color);
		}

		/// <summary>
		/// Gets the brush.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <returns></returns>
		public Brush GetBrush(Color color)
		{
			if (!color.IsEmpty)
			{
				return getSolidBrush(color);
			}
			return null;
		}

		/// <summary>
		/// Gets the internal grid pen.
		/// </summary>
		public Pen InternalGridPen
		{
			get { return getPen(_style.InternalGridColor); }
		}

		/// <summary>
		/// Gets the shaded volume area innermost border pen.
		/// </summary>
		public Pen ShadedVolumeAreaInnermostBorderPen
		{
			get { return getPen(_style.ShadedVolumeAreaInnermostBorderColor); }
		}

		/// <summary>
		/// Gets the shaded volume area outermost border pen.
		/// </summary>
		public Pen ShadedVolumeAreaOutermostBorderPen
		{
			get { return getPen(_style.ShadedVolumeAreaOutermostBorderColor); }
		}

		/// <summary>
		/// Gets the orders position string format.
		/// </summary>
		public StringFormat OrdersPositionStringFormat
		{
			[DebuggerStepThrough]
			get { return _ordersPositionStringFormat; }
		}

		/// <summary>
		/// Gets the symbol label image cache.
		/// </summary>
		internal SymbolLabelImageCache SymbolLabelImageCache
		{
			get
			{
				return _symbolLabelImageCache;
			}
		}
		#region private methods		
		/// <summary>
		/// Returns the one shared pen recolored, so a caller must finish using it before the next
		/// pen is requested.
		/// </summary>
		private Pen getPen(Color color)
		{
			_pen.Color = color;
			return _pen;
		}

		/// <summary>
		/// Returns the one shared brush recolored; two brushes taken from this object at once are
		/// the same brush with the last color set.
		/// </summary>
		private Brush getSolidBrush(Color color)
		{
			_solidBrush.Color = color;
			return _solidBrush;
		}

		private void initialize()
		{
			SpreadNuggetLayoutMetrics metrics = SpreadNuggetLayoutMetrics.GetMetrics(new FontSizeKey(_style.PriceFontSize));

			_priceTypeLabelFont = new Font(metrics.PriceTypeFontName, metrics.PriceTypeFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
			_priceFont = new Font(metrics.PriceFontName, metrics.PriceFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
			_tradingButtonsFont = new Font(metrics.DomVolumeFontName, metrics.DomVolumeFontSize, GraphicsUnit.Pixel);
			_tradedVolumeFont = new Font(metrics.TradedVolumeFontName, metrics.TradedVolumeFontSize, GraphicsUnit.Pixel);
			_outrightSymbolLabelFont = new Font(metrics.SymbolLabelFontName, metrics.SymbolLabelFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
			// The spread label font is the outright font in regular style, so both share name and
			// size.
			_spreadSymbolLabelFont = new Font(_outrightSymbolLabelFont, FontStyle.Regular);
		}

		private void disposeUpdatableObjects()
		{
			SpreadNuggetPaint.DisposeObject(ref _priceTypeLabelFont);
			SpreadNuggetPaint.DisposeObject(ref _priceFont);
			SpreadNuggetPaint.DisposeObject(ref _tradingButtonsFont);
			SpreadNuggetPaint.DisposeObject(ref _tradedVolumeFont);
			SpreadNuggetPaint.DisposeObject(ref _outrightSymbolLabelFont);
			SpreadNuggetPaint.DisposeObject(ref _spreadSymbolLabelFont);
			foreach (Image image in _deltaSignImages.Values)
			{
				image.Dispose();
			}
			_deltaSignImages.Clear();
		}

		private void disposeNotUpdatableObjects()
		{
			SpreadNuggetPaint.DisposeObject(ref _solidBrush);
			SpreadNuggetPaint.DisposeObject(ref _pen);
			SpreadNuggetPaint.DisposeObject(ref _ordersPositionStringFormat);
			// The label cache is disposed last, after the resources it draws with.
			SpreadNuggetPaint.DisposeObject(ref _symbolLabelImageCache);
		}
		#endregion

		#region IDisposable Members		
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Both groups are disposed, while ApplyStyleChanges disposes only the first and
			// rebuilds it.
			disposeUpdatableObjects();
			disposeNotUpdatableObjects();
		}
		#endregion

		#region private fields
		private const String DELTA_SIGN_CHAR = "∆";

		private readonly SpreadNuggetStyle _style;

		private SymbolLabelImageCache _symbolLabelImageCache;

		private Font _priceTypeLabelFont;
		private Font _priceFont;
		private Font _tradingButtonsFont;
		private Font _tradedVolumeFont;
		private Font _outrightSymbolLabelFont;
		private Font _spreadSymbolLabelFont;

		private StringFormat _ordersPositionStringFormat;

		private readonly Dictionary<Color, Image> _deltaSignImages = new Dictionary<Color, Image>();

		private SolidBrush _solidBrush = new SolidBrush(Color.Empty);
		private Pen _pen = new Pen(Color.Empty);
		#endregion
	}
}
