/*
 * Holds the colours, fonts and layout switches used to paint and arrange a spread nugget, and
 * tells listeners when any of them change. Most setters go through trySetValue, setProperty or
 * setLayoutProperty. Each one stores the value and reacts only when it differs: it runs follow-up
 * steps such as recomputing click-area visibility, clearing the symbol label image cache or
 * invalidating the layout manager, then raises Changed. Changed goes through a SuspendableEvent,
 * and before each firing the cached text colours are dropped and the style is pushed into the
 * drawing objects and the layout manager. ApplyPreferences and ButtonFaceColor batch several
 * updates between SuspendChanged and ResumeChanged, and a theme change applies its colour set with
 * firing suspended. Button face and net-change colours live in dictionaries keyed by
 * ButtonColorKey and NetChangeType, and helper methods answer per-region questions about what to
 * show and which colour to use.
 */
namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;

	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.UI.Controls;
	using QUAREVIA.Framework.UI.Controls.Theming;
	using QUAREVIA.Framework.UI.Controls.Thermometer;
	using QUAREVIA.Framework.UI.Controls.Types;
	using QUAREVIA.Framework.UI.Controls.Utility;
	using QUAREVIA.Framework.UI.Nugget;
	using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
	using QUAREVIA.Market.Model.SpreadMatrixContract;

	/// <summary>
	/// Provides Spread Nugget configurable format specification for substitutable SpreadNugget Widget.
	/// </summary>
	public class SpreadNuggetStyle : INuggetStyle, IDisposable {
		/// <summary>
		/// The first button face colour is set before _layoutManager exists and before the
		/// BeforeFiring handler is attached. The notifications from that assignment therefore never
		/// reach changedEvent_BeforeFiring, which calls into _layoutManager.
		/// </summary>
		public SpreadNuggetStyle() {
			initializeButtonFaceColors();
			_layoutManager = new SpreadNuggetLayoutManager(this);
			// From here on, every Changed firing first refreshes the colour caches, the drawing
			// objects and the layout manager.
			_changedEvent.BeforeFiring +=
				changedEvent_BeforeFiring;
		}

		/// <summary>
		/// The BeforeFiring handler is unhooked first, so no firing can reach the layout manager or
		/// drawing objects while they are released. _drawingObjects may still be null here if
		/// DrawingObjects was never read.
		/// </summary>
		public void Dispose() {
			_changedEvent.BeforeFiring -=
				changedEvent_BeforeFiring;

			SpreadNuggetPaint.DisposeObject(ref _layoutManager);
			SpreadNuggetPaint.DisposeObject(ref _drawingObjects);
		}

		/// <summary>
		/// Gets the type of nugget this style is intended for.
		/// </summary>
		public virtual Type NuggetType {
			get => typeof(SpreadNugget);
		}

		/// <summary>
		/// Indicates that this <see cref="INuggetStyle"/> instance has changed.
		/// </summary>
		[SuppressMessage("AsyncUsage.CSharp.NoAsyncVoid", 
			"QUAREVIA_DIAGNOSER_010:NoAsyncVoid",
			Justification = "_changedEvent.Event is proxied event")]
		public event EventHandler<NuggetStyleChangedEventArgs> Changed {
			// Subscriptions are forwarded to the suspendable event, so handlers attached here only
			// run when firing is not suspended.
			add => _changedEvent.Event += value;
			remove => _changedEvent.Event -= value;
		}

		/// <summary>
		/// Read by ShouldLayoutTypeDisplayQuotes. Like the other internal flags below, a change
		/// invalidates the layout manager and raises Changed.
		/// </summary>
		internal bool ShouldHorizontalOutrightDisplayQuotes {
			get => _shouldHorizontalOutrightDisplayQuotes;
			set {
				setLayoutProperty(ref _shouldHorizontalOutrightDisplayQuotes,
					value);
			}
		}

		internal bool ShouldVerticalOutrightDisplayQuotes {
			get => _shouldVerticalOutrightDisplayQuotes;
			set {
				setLayoutProperty(ref _shouldVerticalOutrightDisplayQuotes,
					value);
			}
		}

		internal bool IsTableSwapped {
			get => _isTableSwapped;
			set {
				setLayoutProperty(ref _isTableSwapped,
					value);
			}
		}

		/// <summary>
		/// Gates two things: the redirection of Outright cells in ShouldLayoutTypeDisplayQuotes,
		/// and whether ApplyPreferences takes the IsSwapped preference at all.
		/// </summary>
		internal bool CanNuggetsBeDisplayedAsHeaders {
			get => _canNuggetsBeDisplayedAsHeaders;
			set {
				setLayoutProperty(ref _canNuggetsBeDisplayedAsHeaders,
					value);
			}
		}

		/// <summary>
		/// Created on first read, which includes the first Changed firing through
		/// changedEvent_BeforeFiring. ClearSymbolLabelImageCache reads the field directly, so
		/// clearing the cache never forces creation.
		/// </summary>
		internal SpreadNuggetDrawingObjects DrawingObjects {
			// This lazy initialize is necessary to get rid of an excessive disk access
			// in the MatrixWidget constructor.
			get {
				_drawingObjects ??= new SpreadNuggetDrawingObjects(this);
				return _drawingObjects;
			}
		}

		/// <summary>
		/// Callers must pair these calls. ResumeChanged(true) passes on the requests raised while
		/// suspended, and applyColorThemeSilently resumes with false so its requests are not fired.
		/// </summary>
		internal void SuspendChanged() => _changedEvent.SuspendFiring();
		internal void ResumeChanged(bool isFirePendingRequests) => _changedEvent.ResumeFiring(isFirePendingRequests);

		/// <summary>
		/// Most theme colours are written straight into fields without notification.
		/// OutrightSymbolLabelForeColor, OutrightCommodityForeColor, SpreadSymbolLabelForeColor and
		/// ButtonFaceColor go through their setters, which also clear the symbol label image cache
		/// or recompute the inactive button text colour.
		/// </summary>
		private void applyColorTheme(EColorTheme theme) {
			if (theme == EColorTheme.ColorThemeLightTheme1) {
				_internalGridColor             = Color.FromArgb(200, 200, 200);
				_backgroundColor               = Color.FromArgb(236, 238, 238);
				_contractSuffixTextColor       = Color.FromArgb(51, 51, 51);
				_priceTypeLabelColor           = _lightShadedTextColor;
				_priceTypeLabelHighlightedColor = DefaultLightThemeTextColor;
				_priceColor                    = DefaultLightThemeTextColor;
				_buttonActiveTextColor         = DefaultLightThemeTextColor;
				_tradedVolumeTextColor         = DefaultTradedVolumeTextColor;
				_tradedVolumeBarColor          = DefaultTradedVolumeBarColor;
				_explicitVolumeShadingColor    = DefaultExplicitVolumeShadingColor;
				_impliedVolumeShadingColor     = DefaultImpliedVolumeShadingColor;
				_outrightSymbolLabelBackColor  = DefaultOutrightSymbolLabelBackColor;
				OutrightSymbolLabelForeColor   = DefaultOutrightSymbolLabelForeColor;
				OutrightCommodityForeColor     = DefaultOutrightCommodityForeColor;
				_spreadSymbolLabelBackColor    = DefaultSpreadSymbolLabelBackColor;
				SpreadSymbolLabelForeColor     = DefaultSpreadSymbolLabelForeColor;
				ButtonFaceColor                = DefaultButtonFaceColor;
			} else if (theme is EColorTheme.ColorThemeBlackTheme1 or EColorTheme.ColorThemeBlackTheme2) {
				if (theme == EColorTheme.ColorThemeBlackTheme1) {
					_internalGridColor = Color.FromArgb(68, 68, 68);
				} else {
					_internalGridColor = Color.FromArgb(102, 102, 102);
				}

				_backgroundColor                = Color.FromArgb(42, 42, 42);
				_contractSuffixTextColor        = Color.FromArgb(255, 255, 255);
				_priceTypeLabelColor            = _darkShadedTextColor;
				_priceColor                     = DefaultBlackThemeTextColor;
				_buttonActiveTextColor          = DefaultBlackThemeTextColor;
				_priceTypeLabelHighlightedColor = DefaultBlackThemeTextColor;
				_tradedVolumeTextColor          = DefaultBlackThemeTextColor;
				_tradedVolumeBarColor           = Color.FromArgb(90, 90, 90);
				_explicitVolumeShadingColor     = ColorUtilities.CreateColor(30, 40, 40, 40);
				_impliedVolumeShadingColor      = ColorUtilities.CreateColor(70, 40, 40, 40);
				_outrightSymbolLabelBackColor   = DefaultSpreadSymbolLabelBackColor;
				OutrightSymbolLabelForeColor    = Color.FromArgb(0, 0, 0);
				OutrightCommodityForeColor      = Color.FromArgb(90, 90, 90);
				_spreadSymbolLabelBackColor     = DefaultOutrightSymbolLabelBackColor;
				SpreadSymbolLabelForeColor      = DefaultSpreadSymbolLabelBackColor;
				ButtonFaceColor                 = Color.FromArgb(40, 40, 40);
			} else {
				// An unrecognised theme is reported and the light theme is applied instead. The
				// recursion stops after one step because the light branch matches.
				ErrorHandlingUtils.HandleError(this, "Unable to apply theme: {0}", theme);
				applyColorTheme(EColorTheme.ColorThemeLightTheme1);
			}
			
		}

		/// <summary>
		/// ShouldLayoutTypeDisplayOrdersPosition uses IsPyramid to hide orders position on Outright
		/// cells. It uses IsIntraCommodity together with IsTableSwapped for the vertical and
		/// horizontal outrights.
		/// </summary>
		public bool IsPyramid {
			get => _isPyramid;
			set => setLayoutProperty(ref _isPyramid, value);
		}

		public bool IsIntraCommodity {
			get => _isIntraCommodity;
			set => setLayoutProperty(ref _isIntraCommodity, value);
		}

		/// <summary>
		/// One of six setters that rerun updateClickAreaVisibility. The field is stored before that
		/// follow-up runs, so the recomputation sees the new value.
		/// </summary>
		[Style]
		public bool IsSymbolLabelVisible {
			get => _isSymbolLabelVisible;
			set => setLayoutProperty(ref _isSymbolLabelVisible, value,
				updateClickAreaVisibility);
		}

		/// <summary>
		/// There is no setter. The value is computed by updateClickAreaVisibility whenever one of
		/// its six inputs changes, and it stays false until then.
		/// </summary>
		public bool IsClickAreaVisible {
			get => _isClickAreaVisible;
		}

		[Style]
		public ETradedVolumeDisplaySettings NativeTradedVolumeDisplay {
			get => _nativeTradedVolumeDisplay;
			set => setLayoutProperty(ref _nativeTradedVolumeDisplay, value);
		}

		/// <summary>
		/// Graphic and Numeric are independent flag bits, so both, either or neither display can be
		/// visible.
		/// </summary>
		public bool IsGraphicNativeTradedVolumeVisible {
			get => (_nativeTradedVolumeDisplay & ETradedVolumeDisplaySettings.Graphic) != 0;
		}

		public bool IsNumericNativeTradedVolumeVisible {
			get => (_nativeTradedVolumeDisplay & ETradedVolumeDisplaySettings.Numeric) != 0;
		}

		public SpreadNuggetLayoutManager LayoutManager {
			get => _layoutManager;
		}

		[Style]
		public EDataColorings NativeDataColoring {
			get => _nativeDataColoring;
			// trySetValue only stores the value and raises Changed. Unlike the layout setters, it
			// neither invalidates the layout manager nor runs follow-ups.
			set => trySetValue(ref value, ref _nativeDataColoring);
		}

		public bool IsNativePriceCellColored {
			get => (_nativeDataColoring & EDataColorings.Price) != 0;
		}

		public bool IsNativeVolumeCellColored {
			get => (_nativeDataColoring & EDataColorings.Volume) != 0;
		}

		[Style]
		public EDataColorings SyntheticDataColoring {
			get => _syntheticDataColoring;
			set => trySetValue(ref value, ref _syntheticDataColoring);
		}

		public bool IsSyntheticPriceCellColored {
			get => (_syntheticDataColoring & EDataColorings.Price) != 0;
		}

		public bool IsSyntheticVolumeCellColored {
			get => (_syntheticDataColoring & EDataColorings.Volume) != 0;
		}

		[Style]
		public EColorTheme ColorTheme {
			get => _colorTheme;

			// The colour set is applied with notifications held back, then exactly one Changed is
			// raised. Setting the current theme again reapplies nothing, so colours edited through
			// individual setters survive until the theme actually changes.
			set {
				if (_colorTheme != value) {
					_colorTheme = value;
					applyColorThemeSilently(value);
					OnChanged(_styleChangedEventArgs);
				}
			}
		}

		[Style]
		public bool IsVolumeCellShown {
			get => _isVolumeCellShown;

			set => setLayoutProperty(ref _isVolumeCellShown, value,
				updateClickAreaVisibility);
		}

		[Style]
		public bool IsTradeModeOn {
			get => _isTradeModeOn;

			set => setLayoutProperty(ref _isTradeModeOn, value,
				updateClickAreaVisibility);
		}

		[Style]
		public bool IsOpenPositionShownForSpreads {
			get => _isOpenPositionShownForSpreads;

			set {
				setLayoutProperty(ref _isOpenPositionShownForSpreads, value);
			}
		}

		[Style]
		public bool AreVolumesDisplayedInAllCells {
			get => _areVolumesDisplayedInAllCells;

			set => trySetValue(ref value, ref _areVolumesDisplayedInAllCells);
		}

		[Style]
		public bool AreLimitButtonsShown {
			get => _areLimitButtonsShown;

			// Limit and market button visibility use setProperty rather than setLayoutProperty.
			// Click-area visibility is recomputed, but the layout manager is not invalidated.
			set => setProperty(ref _areLimitButtonsShown, value,
				updateClickAreaVisibility);
		}

		[Style]
		public bool AreMarketButtonsShown {
			get => _areMarketButtonsShown;

			set => setProperty(ref _areMarketButtonsShown, value,
				updateClickAreaVisibility);
		}

		[Style]
		public bool IsThermometerShown {
			get => _isThermometerShown;

			set {
				setLayoutProperty(ref _isThermometerShown, value);
			}
		}

		[Style]
		public bool IsSymbolShown {
			get => _isSymbolShown;

			set {
				setLayoutProperty(ref _isSymbolShown, value,
					updateClickAreaVisibility);
			}
		}

		[Style]
		public Orientation LayoutOrientation {
			get => _layoutOrientation;

			set { 
				setLayoutProperty(ref _layoutOrientation, value);
			}
		}

		[Style]
		public EPriceDisplay PriceDisplay {
			get => _priceDisplay;
			set => setLayoutProperty(ref _priceDisplay, value);
		}

		[Style]
		public Color ShadedVolumeAreaInnermostBorderColor {
			get => _shadedVolumeAreaInnermostBorderColor;

			set => trySetValue(ref value,
				ref _shadedVolumeAreaInnermostBorderColor);
		}

		[Style]
		public Color ShadedVolumeAreaOutermostBorderColor {
			get => _shadedVolumeAreaOutermostBorderColor;

			set => trySetValue(ref value,
				ref _shadedVolumeAreaOutermostBorderColor);
		}

		[Style]
		public Color ExplicitVolumeShadingColor {
			get => _explicitVolumeShadingColor;
			set => trySetValue(ref value, ref _explicitVolumeShadingColor);
		}

		[Style]
		public Color ImpliedVolumeShadingColor {
			get => _impliedVolumeShadingColor;
			set => trySetValue(ref value, ref _impliedVolumeShadingColor);
		}

		[Style]
		public bool DisplayNetChange {
			get => _displayNetChange;
			// Switching net-change display resets the layout manager first, and setLayoutProperty
			// then invalidates it.
			set => setLayoutProperty(ref _displayNetChange, value,
				resetPriceDigits);
		}

		/// <summary>
		/// Read-only. The inactive text colour is derived from the common face colour in the
		/// ButtonFaceColor setter, and the active text colour is set by the theme.
		/// </summary>
		public Color ButtonInactiveTextColor {
			get => _buttonInactiveTextColor;
		}

		public Color ButtonActiveTextColor {
			get => _buttonActiveTextColor;
		}

		[Style]
		public Color DisabledNuggetOverlayColor {
			get => _disabledNuggetOverlayColor;
			set => trySetValue(ref value, ref _disabledNuggetOverlayColor);
		}

		[Style]
		public Color ThermometerSplitMarketColor {
			get => _thermometerSplitMarketColor;
			set => trySetValue(ref value, ref _thermometerSplitMarketColor);
		}

		[Style]
		public FontData SymbolFontData {
			get => _symbolFontData;
			set => setLayoutProperty(ref _symbolFontData, value);
		}

		[Style]
		public Color SymbolTextColor {
			get => _symbolTextColor;
			set => trySetValue(ref value, ref _symbolTextColor);
		}

		[Style]
		public Color ContractSuffixTextColor {
			get => _contractSuffixTextColor;
			set => trySetValue(ref value, ref _contractSuffixTextColor);
		}

		[Style]
		public Color ThermometerPriceColor {
			get => _thermometerPriceColor;
			set => trySetValue(ref value, ref _thermometerPriceColor);
		}

		[Style]
		public Color DownIndicatorColor {
			get => _downIndicatorColor;
			set => trySetValue(ref value, ref _downIndicatorColor);
		}

		[Style]
		public Color UpIndicatorColor {
			get => _upIndicatorColor;
			set => trySetValue(ref value, ref _upIndicatorColor);
		}

		[Style]
		public Color PriceColor {
			get => _priceColor;
			set => trySetValue(ref value, ref _priceColor);
		}

		public Color PriceTypeLabelColor {
			get => _priceTypeLabelColor;
			set => trySetValue(ref value, ref _priceTypeLabelColor);
		}

		public Color PriceTypeLabelHighlightedColor {
			get => _priceTypeLabelHighlightedColor;
			set => trySetValue(ref value, ref _priceTypeLabelHighlightedColor);
		}

		[Style]
		public Color BackgroundColor {
			get => _backgroundColor;
			set => trySetValue(ref value, ref _backgroundColor);
		}

		[Style]
		public Color InternalGridColor {
			get => _internalGridColor;
			set => trySetValue(ref value, ref _internalGridColor);
		}

		[Style]
		public Color BuyButtonTooltipForeColor {
			get => _buyButtonTooltipForeColor;
			set => trySetValue(ref value, ref _buyButtonTooltipForeColor);
		}

		[Style]
		public Color BuyButtonTooltipBackColor {
			get => _buyButtonTooltipBackColor;
			set => trySetValue(ref value, ref _buyButtonTooltipBackColor);
		}

		[Style]
		public Color SellButtonTooltipForeColor {
			get => _sellButtonTooltipForeColor;
			set => trySetValue(ref value, ref _sellButtonTooltipForeColor);
		}

		[Style]
		public Color SellButtonTooltipBackColor {
			get => _sellButtonTooltipBackColor;
			set => trySetValue(ref value, ref _sellButtonTooltipBackColor);
		}

		[Style]
		public AppearanceStyle AppearanceStyle {
			get => _buttonAppearance;
			set => trySetValue(ref value, ref _buttonAppearance);
		}

		[Style]
		public Color ButtonShadowColor {
			get => _buttonShadowColor;
			set => trySetValue(ref value, ref _buttonShadowColor);
		}

		[Style]
		public Color ButtonHighlightColor {
			get => _buttonHighlightColor;
			set => trySetValue(ref value, ref _buttonHighlightColor);
		}

		/// <summary>
		/// The common face colour is kept in _buttonFaceColors under ButtonColorKey.Common, next to
		/// the per-scheme colours, rather than in a field of its own.
		/// </summary>
		[Style]
		public Color ButtonFaceColor {
			get => this[ButtonColorKey.Common];
			set {
				if (ButtonFaceColor != value) {
					// Both the indexer setter and the explicit OnChanged raise Changed while
					// firing is suspended. ResumeChanged(true) passes them on only after
					// _buttonInactiveTextColor matches the new face colour.
					SuspendChanged();

					this[ButtonColorKey.Common] = value;
					_buttonInactiveTextColor =
						ColorUtilities.GetInactiveTextColor(value);

					OnChanged(_styleChangedEventArgs);
					ResumeChanged(isFirePendingRequests: true);
				}
			}
		}

		/// <summary>
		/// The OrdersAndPriceChanged state reads the same entry as NoOrders, so a scheme shows its
		/// no-orders colour in that state. A key that was never set yields Color.Empty, which the
		/// indexer getter also stores.
		/// </summary>
		public Color GetButtonFaceColor(ButtonFaceColorScheme buttonFaceColorScheme, WorkingOrdersState workingOrdersState) {

			if (workingOrdersState == WorkingOrdersState.OrdersAndPriceChanged)
				workingOrdersState = WorkingOrdersState.NoOrders;
			
			var buttonColorKey = new ButtonColorKey(buttonFaceColorScheme, workingOrdersState);
			return this[buttonColorKey];
		}

		[Style]
		public Color TradedVolumeBarColor {
			get => _tradedVolumeBarColor;
			set => trySetValue(ref value, ref _tradedVolumeBarColor);
		}

		[Style]
		public Color TradedVolumeTextColor {
			get => _tradedVolumeTextColor;
			set => trySetValue(ref value, ref _tradedVolumeTextColor);
		}

		[Style]
		public Color OutrightSymbolLabelForeColor {
			get => _outrightSymbolLabelForeColor;

			// The foreground colours affect the cached symbol label images, so these setters clear
			// that cache before raising Changed.
			set => setSymbolLabelImageCacheProperty(
				ref _outrightSymbolLabelForeColor, value);
		}

		[Style]
		public Color OutrightCommodityForeColor {
			get => _outrightCommodityForeColor;

			set => setSymbolLabelImageCacheProperty(
				ref _outrightCommodityForeColor, value);
		}

		[Style]
		public Color SpreadSymbolLabelForeColor {
			get => _spreadSymbolLabelForeColor;

			set => setSymbolLabelImageCacheProperty(
				ref _spreadSymbolLabelForeColor, value);
		}

		[Style]
		public Color OutrightSymbolLabelBackColor {
			get => _outrightSymbolLabelBackColor;
			// The label back colours and the position back colours only notify. They neither
			// invalidate the layout nor clear the image cache.
			set => setProperty(ref _outrightSymbolLabelBackColor, value);
		}

		[Style]
		public Color SpreadSymbolLabelBackColor {
			get => _spreadSymbolLabelBackColor;
			set => setProperty(ref _spreadSymbolLabelBackColor, value);
		}

		[Style]
		public Color ShortOrdersPositionBackColor {
			get => _shortOrdersPositionBackColor;
			set => setProperty(ref _shortOrdersPositionBackColor, value);
		}

		[Style]
		public Color LongOrdersPositionBackColor {
			get => _longOrdersPositionBackColor;

			set {
				setProperty(ref _longOrdersPositionBackColor, value);
			}
		}

		/// <summary>
		/// Set by ApplyPreferences from the font-size preference. A change both invalidates the
		/// layout manager and clears the symbol label image cache, in that order after storing.
		/// </summary>
		public float PriceFontSize {
			get => _priceFontSize;

			set => setLayoutProperty(ref _priceFontSize, value,
				ClearSymbolLabelImageCache);
		}

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		protected void OnChanged(NuggetStyleChangedEventArgs e) {
			_changedEvent.FireEvent(e);
		}

		/// <summary>
		/// Example: with DisplayNetChange on and a net change present, a coloured cell in state
		/// NoOrders returns true, but in any working-orders state it returns false. An uncoloured
		/// cell ignores the orders state and returns true.
		/// </summary>
		internal bool IsNetChangeHighlighted(bool isNuggetCellColored, WorkingOrdersState workingOrdersState, 
			NetChangeType netChangeType) {
			if(!DisplayNetChange) {
				return false;
			}

			if(isNuggetCellColored && 
				workingOrdersState != WorkingOrdersState.NoOrders &&
				workingOrdersState != WorkingOrdersState.OrdersAndPriceChanged) {
				return false;
			}

			return netChangeType != NetChangeType.None;
		}

		/// <summary>
		/// When nuggets can act as headers, Outright cells are redirected: swapped tables use the
		/// vertical flag, others use the horizontal one. The recursion is a single level, since the
		/// new type is never Outright. CornerOutright pairs the flags the other way round, and
		/// Spread and other types display quotes.
		/// </summary>
		internal bool ShouldLayoutTypeDisplayQuotes(SpreadNuggetLayoutType layoutType) {
			if(_canNuggetsBeDisplayedAsHeaders && layoutType == SpreadNuggetLayoutType.Outright) {
				var newLayoutType = _isTableSwapped
					? SpreadNuggetLayoutType.VerticalOutright : SpreadNuggetLayoutType.HorizontalOutright;
				return ShouldLayoutTypeDisplayQuotes(newLayoutType);
			}

			switch(layoutType) {
				case SpreadNuggetLayoutType.VerticalOutright:
					return _shouldVerticalOutrightDisplayQuotes;
				case SpreadNuggetLayoutType.HorizontalOutright:
					return _shouldHorizontalOutrightDisplayQuotes;
				case SpreadNuggetLayoutType.CornerOutright:
					return (_isTableSwapped && _shouldHorizontalOutrightDisplayQuotes) ||
						(!_isTableSwapped && _shouldVerticalOutrightDisplayQuotes);
				default:
					return true;
			}
		}

		/// <summary>
		/// With toAccountTradeMode, nothing is shown unless trade mode is on and the symbol label
		/// is visible. Example: for an intra-commodity, swapped table, VerticalOutright returns
		/// false and HorizontalOutright returns true. Without swapping, the answers reverse.
		/// </summary>
		internal bool ShouldLayoutTypeDisplayOrdersPosition(SpreadNuggetLayoutType layoutType, bool toAccountTradeMode) {
			if(toAccountTradeMode &&
				(!IsTradeModeOn || !IsSymbolLabelVisible)) {
				return false;
			}

			if(!IsPyramid && layoutType == SpreadNuggetLayoutType.Outright) {
				return false;
			}

			switch(layoutType) {
				case SpreadNuggetLayoutType.VerticalOutright:
					return !_isIntraCommodity || !_isTableSwapped;
				case SpreadNuggetLayoutType.HorizontalOutright:
					return !_isIntraCommodity || _isTableSwapped;
				case SpreadNuggetLayoutType.Outright:
				case SpreadNuggetLayoutType.CornerOutright:
					return true;
				case SpreadNuggetLayoutType.Spread:
					return IsOpenPositionShownForSpreads;
				default:
					return false;
			}
		}

		/// <summary>
		/// Market buy and sell buttons follow the volume-colouring flag of their data kind. Bid and
		/// ask price cells follow the price-colouring flag, and any other region is uncoloured.
		/// </summary>
		internal bool IsButtonColored(SpreadNuggetRegion buttonRegion) {
			switch(buttonRegion) {
				case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion:
				case SpreadNuggetRegion.SyntheticMarketSellButtonRegion:
					return IsSyntheticVolumeCellColored;
				case SpreadNuggetRegion.SyntheticAskPriceCellRegion:
				case SpreadNuggetRegion.SyntheticBidPriceCellRegion:
					return IsSyntheticPriceCellColored;
				case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
				case SpreadNuggetRegion.NativeMarketSellButtonRegion:
					return IsNativeVolumeCellColored;
				case SpreadNuggetRegion.NativeAskPriceCellRegion:
				case SpreadNuggetRegion.NativeBidPriceCellRegion:
					return IsNativePriceCellColored;
				default:
					return false;
			}
		}

		internal Color GetButtonFaceColor(ButtonColorKey buttonColorKey) {
			QUAREVIAUtils.VerifyArgumentNotNull(buttonColorKey, nameof(buttonColorKey));
			return this[buttonColorKey];
		}

		internal BasicColors GetNetChangeColors(NetChangeType netChangeType) {
			return this[netChangeType];
		}

		/// <summary>
		/// An empty back colour means the cell has no fill, so the fixed theme label colours apply.
		/// Otherwise, a highlighted label is black or white by brightness, and a plain label is a
		/// shaded grey chosen against the fill.
		/// </summary>
		internal Color GetPriceLabelColor(bool isHighlighted, Color backColor) {
			if (backColor.IsEmpty) {
				return isHighlighted
					? PriceTypeLabelHighlightedColor
					: PriceTypeLabelColor;
			} else {
				return isHighlighted
					? GetBlackWhiteActiveTextColor(backColor)
					: getShadedTextColor(backColor);
			}
		}

		/// <summary>
		/// Trading entity types other than Outright and Spread get Color.Empty. The fore colour and
		/// position colour lookups below follow the same rule.
		/// </summary>
		internal Color GetSymbolLabelBackColor(TradingEntityType tradingEntityType) {
			switch(tradingEntityType) {
				case TradingEntityType.Outright:
					return OutrightSymbolLabelBackColor;
				case TradingEntityType.Spread:
					return SpreadSymbolLabelBackColor;
				default:
					return Color.Empty;
			}
		}

		internal Color GetSymbolLabelForeColor(TradingEntityType tradingEntityType) {
			switch(tradingEntityType) {
				case TradingEntityType.Outright:
					return OutrightSymbolLabelForeColor;
				case TradingEntityType.Spread:
					return SpreadSymbolLabelForeColor;
				default:
					return Color.Empty;
			}
		}

		internal Color GetOrdersPositionBackColor(OrdersPositionType positionType) {
			switch(positionType) {
				case OrdersPositionType.ShortPosition:
					return ShortOrdersPositionBackColor;
				case OrdersPositionType.LongPosition:
					return LongOrdersPositionBackColor;
				default:
					return Color.Empty;
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "MethodsShouldBeStatic",
			Justification = "Testability, method can be easily overridden")]
		internal bool GetColoredButtonTextSettings(
			SpreadNuggetRegion buttonRegion, out Color activeTextColor,
			out Color inactiveTextColor, out string text) {
			// The out values are set first so they are defined on the false path as well. Only the
			// four market button regions return true.
			activeTextColor = Color.Empty;
			inactiveTextColor = Color.Empty;
			text = string.Empty;

			switch(buttonRegion) {
				case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion:
					text = "Buy";
					break;
				case SpreadNuggetRegion.SyntheticMarketSellButtonRegion:
					text = "Sell";
					break;
				case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
					text = "Buy";
					break;
				case SpreadNuggetRegion.NativeMarketSellButtonRegion:
					text = "Sell";
					break;
				default:
					return false;
			}

			inactiveTextColor = ButtonInactiveTextColor;
			activeTextColor = ButtonActiveTextColor;
			return true;
		}

		/// <summary>
		/// Only the keys listed in keys are applied, and every change happens between
		/// SuspendChanged and ResumeChanged(true). Setters that raise Changed repeatedly therefore
		/// release their notifications together at the end.
		/// </summary>
		internal void ApplyPreferences(PreferencesTable prefs,
			IList<PreferencesKey> keys) {
			QUAREVIAUtils.VerifyArgumentNotNull(prefs, nameof(prefs));
			QUAREVIAUtils.VerifyArgumentNotNull(keys, nameof(keys));

			SuspendChanged();

			if (keys.Contains(PreferencesKey.FontSize)) {
				EFontSize fontSize =
					prefs.GetPreference<EFontSize>(PreferencesKey.FontSize);

				// The price size is set first. The symbol size is obtained in points and converted
				// to pixels for the current family, and the family, style and unit of the current
				// SymbolFontData are kept.
				float priceFontSize = PaintingUtils.GetPriceFontSize(fontSize);
				PriceFontSize = priceFontSize;

				float symbolFontSizeInPoints = PaintingUtils.GetSymbolFontSize(fontSize);
				float symbolFontSizeInPixels = SpreadNuggetLayoutMetrics.PointsToPixels(
					SymbolFontData.Family, symbolFontSizeInPoints);
				FontData symbolFontData = new FontData(SymbolFontData.Family,
					symbolFontSizeInPixels,
					SymbolFontData.Style, SymbolFontData.GraphicsUnit);
				SymbolFontData = symbolFontData;
			}

			// Because firing is already suspended, applyColorThemeSilently neither suspends nor
			// resumes here. The notifications from the theme's property setters stay pending until
			// the final ResumeChanged.
			if (keys.Contains(PreferencesKey.ColorTheme)) {
				ColorTheme = prefs.GetPreference<EColorTheme>(
					PreferencesKey.ColorTheme);
			}

			if (keys.Contains(PreferencesKey.ButtonStyle)) {
				AppearanceStyle = prefs.GetPreference<AppearanceStyle>(
					PreferencesKey.ButtonStyle);
			}

			if (keys.Contains(PreferencesKey.NativeDataColoring)) {
				NativeDataColoring = prefs.GetPreference<EDataColorings>(
					PreferencesKey.NativeDataColoring);
			}

			if (keys.Contains(PreferencesKey.SyntheticDataColoring)) {
				SyntheticDataColoring = prefs.GetPreference<EDataColorings>(
					PreferencesKey.SyntheticDataColoring);
			}

			if (keys.Contains(PreferencesKey.ButtonColors)) {
				foreach (KeyValuePair<ButtonColorKey, Color> kvp in prefs.ButtonColors) {
					// The Common key is skipped because writing it through the indexer would
					// bypass ButtonFaceColor. That would leave _buttonInactiveTextColor out of
					// step with the common face colour.
					if(kvp.Key != ButtonColorKey.Common) {
						this[kvp.Key] = kvp.Value;
					}
				}
			}

			if(keys.Contains(PreferencesKey.NetChangeColors)) {
				foreach(KeyValuePair<NetChangeType, BasicColors> kvp in prefs.NetChangeColors) {
					this[kvp.Key] = kvp.Value;
				}
			}

			if (keys.Contains(PreferencesKey.PriceDisplay)) {
				PriceDisplay = prefs.GetPreference<EPriceDisplay>(PreferencesKey.PriceDisplay);
			}

			if (keys.Contains(PreferencesKey.ShowLimitButtons)) {
				AreLimitButtonsShown = prefs.GetPreference<bool>(PreferencesKey.ShowLimitButtons);
			}

			if(keys.Contains(PreferencesKey.DisplayInNetChange)) {
				DisplayNetChange = prefs.GetPreference<bool>(PreferencesKey.DisplayInNetChange);
			}

			if (keys.Contains(PreferencesKey.ShowMarketButtons)) {
				AreMarketButtonsShown = prefs.GetPreference<bool>(PreferencesKey.ShowMarketButtons);
			}

			if (keys.Contains(PreferencesKey.ShowThermometer)) {
				IsThermometerShown = prefs.GetPreference<bool>(PreferencesKey.ShowThermometer);
			}

			if (keys.Contains(PreferencesKey.LayoutOrientation)) {
				LayoutOrientation = prefs.GetPreference<Orientation>(PreferencesKey.LayoutOrientation);
			}

			if (keys.Contains(PreferencesKey.NativeTradedVolumeDisplay)) {
				NativeTradedVolumeDisplay = prefs.GetPreference<ETradedVolumeDisplaySettings>(PreferencesKey.NativeTradedVolumeDisplay);
			}

			// IsVolumeCellShown depends on two preferences. It is recomputed when either key is
			// listed, and both values are read from prefs even when only one of the keys was
			// listed.
			bool updateIsVolumeCellShown = false;

			if (keys.Contains(PreferencesKey.IsTradeModeOn)) {
				IsTradeModeOn = prefs.GetPreference<bool>(PreferencesKey.IsTradeModeOn);
				updateIsVolumeCellShown = true;
			}

			if (keys.Contains(PreferencesKey.ShowOpenPositionForSpreads)) {
				IsOpenPositionShownForSpreads = prefs.GetPreference<bool>(PreferencesKey.ShowOpenPositionForSpreads);
			}

			if (keys.Contains(PreferencesKey.ShowDomVolumes)) {
				EDomVolumeMode domVolumeMode = prefs.GetPreference<EDomVolumeMode>(PreferencesKey.ShowDomVolumes);
				// Only Full displays volumes in every cell. Any mode other than None still counts
				// toward showing the volume cell below.
				AreVolumesDisplayedInAllCells = domVolumeMode == EDomVolumeMode.Full;
				updateIsVolumeCellShown = true;
			}

			if (updateIsVolumeCellShown) {
				bool isTradeModeOn = prefs.GetPreference<bool>(PreferencesKey.IsTradeModeOn);
				bool isDomVolumesShown = prefs.GetPreference<EDomVolumeMode>(PreferencesKey.ShowDomVolumes) != EDomVolumeMode.None;

				// Example: trade mode off with DOM volumes Full gives true, and trade mode off
				// with DOM volumes None gives false.
				IsVolumeCellShown = isTradeModeOn || isDomVolumesShown;
			}

			if(keys.Contains(PreferencesKey.ShowHorizontalOutrights)) {
				ShouldHorizontalOutrightDisplayQuotes = prefs.GetPreference<bool>(PreferencesKey.ShowHorizontalOutrights);
			}

			if(keys.Contains(PreferencesKey.ShowVerticalOutrights)) {
				ShouldVerticalOutrightDisplayQuotes = prefs.GetPreference<bool>(PreferencesKey.ShowVerticalOutrights);
			}

			// The swap preference is ignored unless nuggets can act as headers, so _isTableSwapped
			// otherwise keeps its default.
			if(CanNuggetsBeDisplayedAsHeaders && keys.Contains(PreferencesKey.IsSwapped)) {
				IsTableSwapped = prefs.GetPreference<bool>(PreferencesKey.IsSwapped);
			}

			ResumeChanged(isFirePendingRequests: true);
		}

		/// <summary>
		/// Reads the field rather than DrawingObjects, so clearing never creates the drawing
		/// objects.
		/// </summary>
		internal void ClearSymbolLabelImageCache() {
			if(_drawingObjects != null) {
				_drawingObjects.SymbolLabelImageCache.Clear();
			}
		}

		/// <summary>
		/// Results are cached per back colour until the next Changed firing clears the map. A
		/// brightness of 0.5 or more gives black, and anything lower gives white.
		/// </summary>
		internal Color GetBlackWhiteActiveTextColor(Color backColor) {            
			if(!_backColorToWhiteBlackForeColorMap.TryGetValue(
				backColor, out Color foreColor)) {
				foreColor = (ColorUtilities.CalculateBrightness(backColor) >= 0.5)
					? Color.Black : Color.White;
				_backColorToWhiteBlackForeColorMap.Add(backColor, foreColor);
			}

			return foreColor;
		}

		/// <summary>
		/// The auto-contrast colour is computed with the back colour as both arguments and cached
		/// per back colour until the next firing.
		/// </summary>
		internal Color GetActiveTextColor(Color backColor) {            
			if(!_backColorToForeColorMap.TryGetValue(
				backColor, out Color foreColor)) {
				foreColor = ColorUtilities.CalculateAutoContrastTextColor(
					backColor, backColor);
				_backColorToForeColorMap.Add(backColor, foreColor);
			}

			return foreColor;
		}

		private void initializeButtonFaceColors() {
			ButtonFaceColor = DefaultButtonFaceColor;
		}
	
		/// <summary>
		/// Reading an unknown key stores Color.Empty, so even the getter grows the dictionary. The
		/// setter compares through the getter and raises Changed only on a real difference. It does
		/// not update _buttonInactiveTextColor.
		/// </summary>
		private Color this[ButtonColorKey buttonColorKey] {
			get {
				if(!_buttonFaceColors.TryGetValue(buttonColorKey, out Color color)) {
					color = Color.Empty;
					_buttonFaceColors.Add(buttonColorKey, color);
				}
				return color;
			}

			set {
				if(this[buttonColorKey] == value) return;
				_buttonFaceColors[buttonColorKey] = value;
				OnChanged(_styleChangedEventArgs);
			}
		}

		/// <summary>
		/// An unknown net-change type stores a fresh BasicColors instance on read. The setter
		/// compares with Equals(object, object) and notifies only when the value differs.
		/// </summary>
		private BasicColors this[NetChangeType netChangeType] {
			get {
				if(!_netChangeColors.TryGetValue(netChangeType, out BasicColors color)) {
					color = new BasicColors();
					_netChangeColors.Add(netChangeType, color);
				}
				return color;
			}
			set {
				if(Equals(this[netChangeType], value)) return;
				_netChangeColors[netChangeType] = value;
				OnChanged(_styleChangedEventArgs);
			}
		}

		/// <summary>
		/// Suspends only when firing was not already suspended. In that case it resumes with false,
		/// so the setters' requests are dropped and ColorTheme raises its own single Changed.
		/// Inside an outer suspension, the requests stay pending.
		/// </summary>
		private void applyColorThemeSilently(EColorTheme theme) {
			bool isChangedInitiallyNotSuspended = !_changedEvent.IsSuspended;
			if(isChangedInitiallyNotSuspended) {
				_changedEvent.SuspendFiring();
			}

			applyColorTheme(theme);

			if(isChangedInitiallyNotSuspended) {
				_changedEvent.ResumeFiring(false);
			}
		}

		/// <summary>
		/// The click area appears only with trade mode on and both the symbol and its label hidden.
		/// Example: with the volume cell shown, limit on and market off, it is hidden. With the
		/// volume cell hidden, limit on alone shows it.
		/// </summary>
		private void updateClickAreaVisibility() {
			if(!(_isSymbolShown || _isSymbolLabelVisible) && _isTradeModeOn) {
				_isClickAreaVisible = _isVolumeCellShown
					? _areLimitButtonsShown && _areMarketButtonsShown
					: _areLimitButtonsShown;
			} else {
				_isClickAreaVisible = false;
			}
		}

		private void resetPriceDigits() {
			_layoutManager.Reset();
		}

		/// <summary>
		/// Compares through Equals(object, object), so value types such as Color are boxed and
		/// compared by value.
		/// </summary>
		private void trySetValue<T>(ref T newValue, ref T oldValue) {
			if(!Equals(oldValue, newValue)) {
				oldValue = newValue;
				OnChanged(_styleChangedEventArgs);
			}
		}

		/// <summary>
		/// The field is written before the follow-ups run, so they see the new value. They run in
		/// the order given, and Changed is raised after them. ThreadStart serves only as a
		/// parameterless delegate type, and each method is called directly on the current thread.
		/// </summary>
		private void setProperty<T>(ref T propertyValue, T newValue, params ThreadStart[] methods) {
			if(!Equals(propertyValue, newValue)) {
				propertyValue = newValue;
				foreach(ThreadStart method in methods) {
					method();
                }

				OnChanged(_styleChangedEventArgs);
			}
		}

		/// <summary>
		/// Invalidate runs after the caller's own follow-ups. For example, DisplayNetChange resets
		/// the layout manager and then invalidates it.
		/// </summary>
		private void setLayoutProperty<T>(ref T propertyValue, T newValue, params ThreadStart[] methods) {
			ThreadStart updateLayoutManagerMethod = () => {
				foreach (ThreadStart method in methods) {
					method();
				}

				_layoutManager.Invalidate();
			};

			setProperty(ref propertyValue, newValue, updateLayoutManagerMethod);
		}

		private void setSymbolLabelImageCacheProperty<T>(ref T propertyValue, T newValue) {
			setProperty(ref propertyValue, newValue, ClearSymbolLabelImageCache);
		}

		/// <summary>
		/// Runs before each firing. It clears the three text-colour caches so colours derived from
		/// the previous style are not reused, then pushes the style into the drawing objects
		/// (creating them if needed) and the layout manager.
		/// </summary>
		private void changedEvent_BeforeFiring(object sender, CancelEventArgs e) {
			_backColorToForeColorMap.Clear();
			_backColorToWhiteBlackForeColorMap.Clear();
			_backColorToLightDarkGreyForeColorMap.Clear();

			DrawingObjects.ApplyStyleChanges();
			_layoutManager.ApplyStyle();
		}

		/// <summary>
		/// A bright back colour (brightness 0.5 or more) starts from the light-shaded grey of 90,
		/// and a dark one starts from 182. Either is passed through auto-contrast against the fill,
		/// and the result is cached.
		/// </summary>
		private Color getShadedTextColor(Color backColor) {
			if(!_backColorToLightDarkGreyForeColorMap.TryGetValue(
				backColor, out Color foreColor)) {
				foreColor = (ColorUtilities.CalculateBrightness(backColor) >= 0.5)
					? ColorUtilities.CalculateAutoContrastTextColor(
					_lightShadedTextColor, backColor)
					: ColorUtilities.CalculateAutoContrastTextColor(
					_darkShadedTextColor, backColor);
				_backColorToLightDarkGreyForeColorMap.Add(backColor, foreColor);
			}

			return foreColor;
		}

		/// <summary>
		/// These greys serve as the theme price-type label colours and as starting points for
		/// getShadedTextColor.
		/// </summary>
		private static readonly Color _lightShadedTextColor = Color.FromArgb(90, 90, 90);
		private static readonly Color _darkShadedTextColor = Color.FromArgb(182, 182, 182);

		/// <summary>
		/// The constructor and the light theme assign this colour to the Common button key.
		/// </summary>
		public static readonly Color DefaultButtonFaceColor = Color.FromArgb(241, 241, 241);
		public static readonly Color DefaultSyntheticSellButtonFaceColor = Color.FromArgb(217, 96, 92);
		public static readonly Color DefaultSyntheticBuyButtonFaceColor = Color.FromArgb(137, 205, 137);
		public static readonly Color DefaultNativeSellButtonFaceColor = Color.FromArgb(217, 96, 92);
		public static readonly Color DefaultNativeBuyButtonFaceColor = Color.FromArgb(137, 205, 137);
		public static readonly Color DefaultInactiveTextColor = Color.FromArgb(133, 133, 133);
		public static readonly Color DefaultTradedVolumeTextColor = Color.FromArgb(77, 77, 77);
		public static readonly Color DefaultTradedVolumeBarColor = Color.FromArgb(212, 212, 212);
		public static readonly Color DefaultExplicitVolumeShadingColor = ColorUtilities.CreateColor(30, 94, 94, 94);
		public static readonly Color DefaultImpliedVolumeShadingColor = ColorUtilities.CreateColor(70, 94, 94, 94);
		public static readonly Color DefaultOutrightSymbolLabelForeColor = Color.FromArgb(255, 255, 255);
		public static readonly Color DefaultSpreadSymbolLabelForeColor = Color.FromArgb(0, 0, 0);
		public static readonly Color DefaultOutrightSymbolLabelBackColor = Color.FromArgb(0, 0, 0);
		public static readonly Color DefaultSpreadSymbolLabelBackColor = Color.FromArgb(255, 255, 255);
		public static readonly Color DefaultOutrightCommodityForeColor = Color.FromArgb(204, 204, 204);
		public static readonly Color DefaultLongOrdersPositionBackColor = Color.FromArgb(0, 117, 0);
		public static readonly Color DefaultShortOrdersPositionBackColor = Color.FromArgb(204, 0, 0);
		public static readonly Color DefaultLightThemeTextColor = Color.FromArgb(0, 0, 0);
		public static readonly Color DefaultBlackThemeTextColor = Color.FromArgb(255, 255, 255);

		private SpreadNuggetLayoutManager _layoutManager;
		private SpreadNuggetDrawingObjects _drawingObjects;
		private FontData _symbolFontData = new FontData("Arial", 10, FontStyle.Bold, GraphicsUnit.Pixel);
		private Color _shadedVolumeAreaInnermostBorderColor = ColorUtilities.CreateColor(20, 255, 255, 255);
		private Color _shadedVolumeAreaOutermostBorderColor = ColorUtilities.CreateColor(50, 0, 0, 0);
		private Color _explicitVolumeShadingColor = DefaultExplicitVolumeShadingColor;
		private Color _impliedVolumeShadingColor = DefaultImpliedVolumeShadingColor;
		private float _priceFontSize = PaintingUtils.GetPriceFontSize(EFontSize.FontSizeSmall);
		private bool _areVolumesDisplayedInAllCells;
		private bool _isTradeModeOn;
		private bool _isOpenPositionShownForSpreads;
		private bool _areLimitButtonsShown;
		private bool _areMarketButtonsShown;
		private bool _isThermometerShown;
		private bool _isSymbolShown;
		private bool _isSymbolLabelVisible = true;
		private Color _symbolTextColor = Color.FromArgb(102, 102, 102);
		private Color _contractSuffixTextColor = Color.FromArgb(51, 51, 51);
		private Orientation _layoutOrientation = Orientation.Vertical;
		private Color _buttonActiveTextColor = Color.FromArgb(0, 0, 0);
		/// <summary>
		/// The initial inactive text colour is derived from the same default face colour that the
		/// constructor applies, so it matches before any theme is set.
		/// </summary>
		private Color _buttonInactiveTextColor = ColorUtilities.GetInactiveTextColor(DefaultButtonFaceColor);
		private Color _disabledNuggetOverlayColor = Color.FromArgb(153, 192, 192, 192);
		private Color _thermometerSplitMarketColor = Color.FromArgb(151, 151, 151);
		private Color _thermometerPriceColor = Color.FromArgb(0, 0, 0);
		private Color _downIndicatorColor = Color.FromArgb(204, 0, 0);
		private Color _upIndicatorColor = Color.FromArgb(0, 144, 0);
		private EPriceDisplay _priceDisplay = EPriceDisplay.SyntheticPrices;
		private Color _priceColor = Color.FromArgb(0, 0, 0);
		private EDataColorings _nativeDataColoring;
		private EDataColorings _syntheticDataColoring;
		private EColorTheme _colorTheme = EColorTheme.ColorThemeLightTheme1;
		private Color _priceTypeLabelColor = _lightShadedTextColor;
		private Color _priceTypeLabelHighlightedColor = Color.FromArgb(0, 0, 0);
		private Color _backgroundColor = Color.FromArgb(236, 238, 238);
		private Color _internalGridColor = Color.FromArgb(200, 200, 200);
		private Color _buyButtonTooltipForeColor = Color.FromArgb(0, 128, 0);
		private Color _buyButtonTooltipBackColor = SystemColors.Info;
		private Color _sellButtonTooltipForeColor = Color.FromArgb(204, 0, 0);
		private Color _sellButtonTooltipBackColor = SystemColors.Info;
		private AppearanceStyle _buttonAppearance = AppearanceStyle.Office;
		private Color _buttonHighlightColor = Color.FromArgb(255, 255, 255);
		private Color _buttonShadowColor = Color.FromArgb(102, 102, 102);
		private bool _isClickAreaVisible;
		private ETradedVolumeDisplaySettings _nativeTradedVolumeDisplay;
		private Color _tradedVolumeBarColor = DefaultTradedVolumeBarColor;
		private Color _tradedVolumeTextColor = DefaultTradedVolumeTextColor;
		private bool _isVolumeCellShown;
		private Color _outrightSymbolLabelForeColor = DefaultOutrightSymbolLabelForeColor;
		private Color _outrightCommodityForeColor = DefaultOutrightCommodityForeColor;
		private Color _spreadSymbolLabelForeColor = DefaultSpreadSymbolLabelForeColor;
		private Color _outrightSymbolLabelBackColor = DefaultOutrightSymbolLabelBackColor;
		private Color _spreadSymbolLabelBackColor = DefaultSpreadSymbolLabelBackColor;
		private Color _longOrdersPositionBackColor = DefaultLongOrdersPositionBackColor;
		private Color _shortOrdersPositionBackColor = DefaultShortOrdersPositionBackColor;
		private bool _canNuggetsBeDisplayedAsHeaders;
		private bool _isPyramid;
		private bool _isIntraCommodity;
		/// <summary>
		/// These flags start from the PreferencesTable defaults, so before ApplyPreferences runs
		/// they already match the preference defaults.
		/// </summary>
		private bool _isTableSwapped = PreferencesTable.GetDefaultValueOfPreferencesKey<bool>(PreferencesKey.IsSwapped);
		private bool _shouldHorizontalOutrightDisplayQuotes = PreferencesTable.GetDefaultValueOfPreferencesKey<bool>(PreferencesKey.ShowHorizontalOutrights);
		private bool _shouldVerticalOutrightDisplayQuotes = PreferencesTable.GetDefaultValueOfPreferencesKey<bool>(PreferencesKey.ShowVerticalOutrights);
		private bool _displayNetChange = PreferencesTable.GetDefaultValueOfPreferencesKey<bool>(PreferencesKey.DisplayInNetChange);

		/// <summary>
		/// Both dictionaries start empty and are filled by the indexers, either on first read or by
		/// ApplyPreferences.
		/// </summary>
		private readonly Dictionary<ButtonColorKey, Color> _buttonFaceColors = new Dictionary<ButtonColorKey, Color>();
		private readonly Dictionary<NetChangeType, BasicColors> _netChangeColors = new Dictionary<NetChangeType, BasicColors>();
		/// <summary>
		/// All Changed subscriptions and every firing go through this event, which lets this class
		/// hold back notifications.
		/// </summary>
		private readonly SuspendableEvent<NuggetStyleChangedEventArgs> _changedEvent =
			new SuspendableEvent<NuggetStyleChangedEventArgs>();
		private readonly NuggetStyleChangedEventArgs _styleChangedEventArgs = new NuggetStyleChangedEventArgs();
		/// <summary>
		/// The three colour caches are cleared in changedEvent_BeforeFiring before every
		/// notification.
		/// </summary>
		private readonly Dictionary<Color, Color> _backColorToForeColorMap = new Dictionary<Color, Color>();
		private readonly Dictionary<Color, Color> _backColorToWhiteBlackForeColorMap = new Dictionary<Color, Color>();
		private readonly Dictionary<Color, Color> _backColorToLightDarkGreyForeColorMap = new Dictionary<Color, Color>();
	}
}
