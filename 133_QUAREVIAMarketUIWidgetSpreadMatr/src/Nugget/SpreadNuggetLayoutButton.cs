/*
 * Draws the spread nugget's trade buttons from named image caches, so each look is rendered once
 * and then reused as a bitmap. The constructor builds one InTableButton per ButtonColorKey and one
 * per NetChangeType, then a name table that maps every cache name to the button that renders it.
 * ApplyStyle must run before drawing: it restyles those buttons from the parent layout's
 * SpreadNuggetStyle and creates or clears one ButtonImageCache per cache name, because
 * drawCachedButton returns null for any name without a cache. At draw time DrawButton turns a
 * nugget region and the nugget's state into a cache name, switches the shared button to the
 * requested state, and paints the cached image. Changing Size or the display settings clears every
 * cached image, so later draws render at the new size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Thermometer;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    /// Represents a helper class which provides cached per-pixel semitransparent Thermometer buttons.
    /// </summary>
    internal sealed class SpreadNuggetLayoutButton : IDisposable
    {
        #region Constant fields

        // Cache name should contain all parameters on which the button image visual appearance depends
		private const string BUTTON_WITHOUT_TEXT = "b";
		/// <summary>
		/// Colored names get a working-orders suffix and an implied suffix in getCacheName; for
		/// example, a synthetic buy button with text gets "sbtc" followed by the working-orders
		/// value and 0 or 1.
		/// </summary>
		private const string SYNTHETIC_BUY_COLORED_BUTTON_WITH_TEXT = "sbtc";
		private const string SYNTHETIC_SELL_COLORED_BUTTON_WITH_TEXT = "sstc";
		private const string SYNTHETIC_BUY_COLORED_BUTTON_WITHOUT_TEXT = "sbc";
		private const string SYNTHETIC_SELL_COLORED_BUTTON_WITHOUT_TEXT = "ssc";
		private const string SYNTHETIC_BUY_BUTTON_WITH_TEXT = "sbt";
		private const string SYNTHETIC_SELL_BUTTON_WITH_TEXT = "sst";
		/// <summary>
		/// The four not-colored names without text equal BUTTON_WITHOUT_TEXT, so all of them
		/// resolve to the single Common button and its one image cache.
		/// </summary>
		private const string SYNTHETIC_BUY_BUTTON_WITHOUT_TEXT = "b";
		private const string SYNTHETIC_SELL_BUTTON_WITHOUT_TEXT = "b";
		private const string NATIVE_BUY_COLORED_BUTTON_WITH_TEXT = "nbtc";
		private const string NATIVE_BUY_COLORED_BUTTON_WITHOUT_TEXT = "nbc";
		private const string NATIVE_SELL_COLORED_BUTTON_WITH_TEXT = "nstc";
		private const string NATIVE_SELL_COLORED_BUTTON_WITHOUT_TEXT = "nsc";
		private const string NATIVE_BUY_BUTTON_WITH_TEXT = "nbt";
		private const string NATIVE_BUY_BUTTON_WITHOUT_TEXT = "b";
		private const string NATIVE_SELL_BUTTON_WITH_TEXT = "nst";
		private const string NATIVE_SELL_BUTTON_WITHOUT_TEXT = "b";
		
		#endregion

		#region Private fields

		/// <summary>
		/// One button per ButtonColorKey; each holds the face color for that key, and the Size
		/// property reads the Common entry.
		/// </summary>
		private IDictionary<ButtonColorKey, Button> _faceColorSchemeToButtonMap;
        /// <summary>
        /// Buttons for the net change highlight, keyed None, Up and Down, with cache names of the
        /// form "NC" plus the enum value.
        /// </summary>
        private IDictionary<NetChangeType, Button> _netChangeToButtonMap;
		/// <summary>
		/// Image caches by cache name; entries are created or reset only through
		/// InitializeButtonImageCache, mostly from ApplyStyle.
		/// </summary>
		private readonly IDictionary<string, ButtonImageCache> _buttonCache = new Dictionary<string, ButtonImageCache>();
		private readonly SpreadNuggetLayout _parentLayout;

		/// <summary>
		/// Several cache names can point at one button, e.g. the with-text and without-text colored
		/// names of a key share that key's button and differ only in their draw settings.
		/// </summary>
		private IDictionary<string, Button> _cacheNameToButtonMap = new Dictionary<string, Button>();

		#endregion

        #region Construction & Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadNuggetLayoutButton"/> class.
        /// </summary>
        /// <param name="parentLayout">Reference to parent spread nugget layout.</param>
        public SpreadNuggetLayoutButton(SpreadNuggetLayout parentLayout)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parentLayout, "parentLayout");

            _parentLayout = parentLayout;
            // Order matters: the name table reads both button maps, so it is built after them.
            createFaceColorSchemeToButtonMap();
            createNetChangeToButtonMap();
            createCacheNameToButtonMap();

            initializeButtonControls();
            // The handler is removed in Dispose; SystemEvents is static and would otherwise keep
            // this instance reachable.
            subscribeToDisplaySettingsChanged();
        }

        #endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the size of button.
		/// </summary>
		public Size Size
		{
		    // Every button shares one size, so the Common button stands for all; this relies on
		    // the map holding a Common entry.
		    get { return _faceColorSchemeToButtonMap[ButtonColorKey.Common].Size; }
		    set
			{
				if (Size != value)
				{
					// All buttons are resized and every cached image is dropped, because images
					// were rendered at the old size.
					setSizeToButtonControls(value);
					clearCachedImages();
				}
			}
		}

		#endregion

		#region Public methods

        /// <summary>
        /// Rebuilds the look of every button from the parent layout's current style and resets the
        /// image cache each key owns. Drawing through a cache name finds no cache until this has
        /// run.
        /// </summary>
        public void ApplyStyle()
        {
            foreach (ButtonColorKey buttonColorKey in _faceColorSchemeToButtonMap.Keys)
            {
                applyStyleToButtonControl(buttonColorKey);
                // Each ButtonColorKey resets the caches for its scheme and working-orders state;
                // the Common scheme resets only the "b" cache.
                applyStyleToImageCache(buttonColorKey);
            }

            foreach (NetChangeType netChangeType in _netChangeToButtonMap.Keys)
            {
                applyStyleToButtonControl(netChangeType);
                applyStyleToImageCache(netChangeType);
            }
        }

        /// <summary>
		/// Initializes the button image cache with the <paramref name="cacheName"/>.
		/// </summary>
		/// <param name="cacheName">Name of the cache.</param>
		/// <returns>Button draw settings associated with <paramref name="cacheName"/>.</returns>
		/// <remarks>
		/// If a cache with the same name exists, it will be cleared.
		/// </remarks>
		public ButtonDrawSettings InitializeButtonImageCache(string cacheName)
		{
			// A null name is rejected before the dictionary lookup, which would throw on a null
			// key anyway.
			QUAREVIAUtils.VerifyArgumentNotNull(cacheName, "cacheName");

			ButtonImageCache cache;
			// An existing cache keeps its ButtonDrawSettings object and is only cleared, so the
			// returned settings are the same instance callers set earlier and must be set again.
			if (_buttonCache.TryGetValue(cacheName, out cache))
			{
				cache.Clear();
			}
			else
			{
				cache = new ButtonImageCache(new ButtonDrawSettings());
				_buttonCache.Add(cacheName, cache);
			}

			return cache.DrawSettings;
		}

		/// <summary>
		/// Initializes the button image cache with the <paramref name="cacheName"/> and copy data from existing <paramref name="cacheData"/>.
		/// </summary>
		/// <param name="cacheName">Name of the cache.</param>
		/// <param name="cacheData">The caches data.</param>
		/// <remarks>
		/// If a cache with the same name exists, it will be cleared.
		/// </remarks>
		public void InitializeButtonImageCache(string cacheName, ButtonDrawSettings cacheData)
		{
			ButtonDrawSettings drawSettings = InitializeButtonImageCache(cacheName);
			// Copies the caller's settings into the cache's own instance rather than storing the
			// caller's object.
			drawSettings.CopyFrom(cacheData);
		}

		/// <summary>
		/// Draws the cached button image.
		/// </summary>
		/// <param name="cacheName">Name of the cache.</param>
		/// <param name="g">The <see cref="Graphics"/> instance to be drawn onto.</param>
		/// <param name="location">The location to draw at.</param>
		/// <param name="state">The button state.</param>
		/// <returns><see langword="True"/> if the operation completed successfully.</returns>
		public bool DrawButton(string cacheName, Graphics g, Point location, ButtonState state)
		{
		    // Returns false when the name has no cache or no button, so nothing is painted for
		    // unknown names.
		    Image image = drawCachedButton(cacheName, g, location, state);
			return (image != null);
		} // DrawButton

        /// <summary>
        /// Same as the overload above, then writes text centered by the image's size over the
        /// painted button.
        /// </summary>
        public bool DrawButton(string cacheName, Graphics g, Font font, Brush brush, string text,
			Point location, ButtonState state)
		{
            Image image = drawCachedButton(cacheName, g, location, state);
		    if (image == null)
		        return false;

			// Text is drawn after the image so it lands on top; it uses the caller's font and
			// brush, not the cache's text settings.
			ButtonDrawUtils.DrawButtonText(g, text, location, image.Size, brush, font);

			return true;
		} // DrawButton

	    /// <summary>
	    /// Chooses the cache name for a button region from the nugget's current state, then paints
	    /// it. Returns false for a null graphics or nugget, or when the region info is not valid.
	    /// </summary>
	    public bool DrawButton(SpreadNuggetRegion buttonRegion, Graphics g, Point location, SpreadNugget nugget)
		{
			if ((g != null) && (nugget != null))
			{
                ButtonRegionInfo info = ButtonRegionInfo.CalcInfo(nugget, buttonRegion);
				if (info.IsValid)
				{
                    // get cache name from state
				    string cacheName;
				    NetChangeType netChangeType = _parentLayout.GetNetChangeType(nugget, info.ConcretePriceRegion);
				    // Colored and highlight settings come from the style per concrete price
				    // region, not per drawn region.
				    bool isColored = _parentLayout.NuggetStyle.IsButtonColored(info.ConcretePriceRegion);
				    bool isNetChangeHighlighted = _parentLayout.NuggetStyle.IsNetChangeHighlighted(isColored,
                        info.WorkingOrdersState, netChangeType);
                    // A highlighted net change takes precedence and draws one of the three net
                    // change buttons, whatever the region or working orders state.
                    if (isNetChangeHighlighted)
				    {
				        cacheName = getCacheName(netChangeType);
				    }
                    else
                    {
                        // The implied variant is chosen only for colored buttons; not-colored
                        // names carry no implied part.
                        bool isNativeVolumeImplied = isColored && isVolumeImplied(info.ConcretePriceRegion, nugget);
                        // Text is shown only when the nugget hides volume, so the with-text name
                        // is picked when IsVolumeShown is false.
                        cacheName = getCacheName(info.ConcretePriceRegion, !nugget.IsVolumeShown, isColored, info.WorkingOrdersState, 
                            isNativeVolumeImplied);
                    }

					return DrawButton(cacheName, g, location, info.ButtonState);
				} // if	
			} // if

			return false;
		} // DrawButton

        #endregion

        #region Private methods

        /// <summary>
        /// Tells whether the side shown in a region is backed by implied native volume. Native
        /// regions read the matching side flag directly; best-price regions count as implied only
        /// when the native side is the best and its volume is implied; all other regions return
        /// false.
        /// </summary>
        private static bool isVolumeImplied(SpreadNuggetRegion concretePriceRegion, SpreadNugget nugget)
        {
            switch (concretePriceRegion)
            {
                case SpreadNuggetRegion.NativeAskPriceRegion:
                case SpreadNuggetRegion.NativeAskLabelRegion:
                case SpreadNuggetRegion.NativeMarketSellButtonRegion:
                case SpreadNuggetRegion.NativeAskPriceCellRegion:
                    return nugget.IsNativeAskVolumeImplied;

                case SpreadNuggetRegion.NativeBidPriceRegion:
                case SpreadNuggetRegion.NativeBidLabelRegion:
                case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
                case SpreadNuggetRegion.NativeBidPriceCellRegion:
                    return nugget.IsNativeBidVolumeImplied;

                case SpreadNuggetRegion.AskPriceRegionInBestPriceMode:
                case SpreadNuggetRegion.AskLabelRegionInBestPriceMode:
                case SpreadNuggetRegion.MarketSellButtonRegionInBestPriceMode:
                case SpreadNuggetRegion.AskPriceCellRegionInBestPriceMode:
                    return nugget.IsNativeAskBest && nugget.IsNativeAskVolumeImplied;

                case SpreadNuggetRegion.BidPriceRegionInBestPriceMode:
                case SpreadNuggetRegion.BidLabelRegionInBestPriceMode:
                case SpreadNuggetRegion.MarketBuyButtonRegionInBestPriceMode:
                case SpreadNuggetRegion.BidPriceCellRegionInBestPriceMode:
                    return nugget.IsNativeBidBest && nugget.IsNativeBidVolumeImplied;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Clears every image cache but keeps the caches and their draw settings, so the next draw
        /// re-renders each image.
        /// </summary>
        private void clearCachedImages()
		{
			foreach (ButtonImageCache cache in _buttonCache.Values)
			{
				cache.Clear();
			}
		}

        /// <summary>
        /// Disposes every button control and empties both maps; after this, Size and drawing
        /// through any name cannot work, so it runs only from Dispose.
        /// </summary>
        private void clearButtonControls()
        {
            foreach (Button button in _faceColorSchemeToButtonMap.Values)
            {
                button.Dispose();
            }
            _faceColorSchemeToButtonMap.Clear();

            foreach (Button button in _netChangeToButtonMap.Values)
            {
                button.Dispose();
            }
            _netChangeToButtonMap.Clear();
        }

		private void subscribeToDisplaySettingsChanged()
		{
			Microsoft.Win32.SystemEvents.DisplaySettingsChanged += systemEvents_DisplaySettingsChanged;
		}

		private void unsubscribeFromDisplaySettingsChanged()
		{
			Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= systemEvents_DisplaySettingsChanged;
		}

        /// <summary>
        /// A change in display settings can change how images render, so all cached images are
        /// dropped and rebuilt on the next draw.
        /// </summary>
        private void systemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
			// we are going to share buttons instances between all SpreadNugget instances, 
			// but they use the same IDataGridBuilder which should respond to DisplaySettingsChanged event and clean the cache
			// but it won't happen because we are disposing all of them. So we need to clear the cache in this very class
			clearCachedImages();
        }

        /// <summary>
		/// Draws the cached button.
		/// </summary>
		/// <param name="cacheName">Name of the cache.</param>
		/// <param name="g">The <see cref="Graphics"/> instance to be drawn onto.</param>
		/// <param name="location">The location to draw at.</param>
		/// <param name="state">The button state.</param>
		/// <returns>Drawn <see cref="Image"/> if the operation completed successfully, otherwise - null.</returns>
		private Image drawCachedButton(string cacheName, Graphics g, Point location, ButtonState state)
		{
			ButtonImageCache cache;
			// Both lookups must succeed: the cache holds the image, and the name table gives the
			// button that renders it.
			if (!_buttonCache.TryGetValue(cacheName, out cache))
			    return null;

			Button button;
		    if (!_cacheNameToButtonMap.TryGetValue(cacheName, out button))
		        return null;

            // The button is shared by several names and states, so its state is set on every call
            // before the cache picks or renders the image.
            QUAREVIAProButtonUtils.ChangeState(button, state);
			Image image = cache.GetImage(g, button);
			g.DrawImage(image, location);

		    return image;
		}
 

		private void createFaceColorSchemeToButtonMap()
		{
			_faceColorSchemeToButtonMap = new Dictionary<ButtonColorKey, Button>();
			// One button per key that ButtonColorKey.GetAllKeys yields; later code reads the
			// Common entry by index.
			foreach (ButtonColorKey buttonColorKey in ButtonColorKey.GetAllKeys())
			{
				_faceColorSchemeToButtonMap.Add(buttonColorKey, new InTableButton());
			}
		}

        private void createNetChangeToButtonMap()
        {
            _netChangeToButtonMap = new Dictionary<NetChangeType, Button>();
            // Only these three values get buttons; applyStyleToButtonControl and
            // getCacheName(NetChangeType) are used with them.
            foreach (NetChangeType netChangeType in new[] { NetChangeType.None, NetChangeType.Up, NetChangeType.Down })
            {
                _netChangeToButtonMap.Add(netChangeType, new InTableButton());
            }
        }

        /// <summary>
        /// Fills the name table: colored names per face color scheme, the three net change names,
        /// then "b" for the Common button.
        /// </summary>
        private void createCacheNameToButtonMap()
		{
			_cacheNameToButtonMap = new Dictionary<string, Button>();
			addItemsToCacheNameToButtonMap(SpreadNuggetRegion.SyntheticMarketBuyButtonRegion, ButtonFaceColorScheme.SyntheticBuy);
			addItemsToCacheNameToButtonMap(SpreadNuggetRegion.SyntheticMarketSellButtonRegion, ButtonFaceColorScheme.SyntheticSell);
			addItemsToCacheNameToButtonMap(SpreadNuggetRegion.NativeMarketBuyButtonRegion, ButtonFaceColorScheme.NativeBuy);
			// Native buy is added twice, for the plain and the implied scheme; the two differ only
			// in the implied suffix of the colored names.
			addItemsToCacheNameToButtonMap(SpreadNuggetRegion.NativeMarketBuyButtonRegion, ButtonFaceColorScheme.NativeImpliedBuy);
			addItemsToCacheNameToButtonMap(SpreadNuggetRegion.NativeMarketSellButtonRegion, ButtonFaceColorScheme.NativeSell);
			addItemsToCacheNameToButtonMap(SpreadNuggetRegion.NativeMarketSellButtonRegion, ButtonFaceColorScheme.NativeImpliedSell);

            foreach (KeyValuePair<NetChangeType, Button> entry in _netChangeToButtonMap)
			{
                string cacheName = getCacheName(entry.Key);
				_cacheNameToButtonMap.Add(cacheName, entry.Value);
			}

            // Added last because addItemsToCacheNameToButtonMap may add "b" for regions whose
            // not-colored name falls back to it.
            _cacheNameToButtonMap.Add(BUTTON_WITHOUT_TEXT, _faceColorSchemeToButtonMap[ButtonColorKey.Common]);
		}

		/// <summary>
		/// For each key of the scheme, maps the colored names with and without text to that key's
		/// button. The not-colored with-text name goes to the Common button.
		/// </summary>
		private void addItemsToCacheNameToButtonMap(SpreadNuggetRegion buttonRegion, ButtonFaceColorScheme faceColorScheme)
		{
			foreach (ButtonColorKey buttonColorKey in ButtonColorKey.GetAllKeys(faceColorScheme))
			{
			    // Only the two implied schemes set the implied suffix, so e.g. NativeImpliedBuy
			    // yields names ending in 1 and NativeBuy names ending in 0.
			    bool isNativeVolumeImplied = faceColorScheme == ButtonFaceColorScheme.NativeImpliedBuy || 
			        faceColorScheme == ButtonFaceColorScheme.NativeImpliedSell;

				Button button = _faceColorSchemeToButtonMap[buttonColorKey];
				_cacheNameToButtonMap.Add(getCacheName(buttonRegion, false, true, buttonColorKey.WorkingOrdersState, 
                   isNativeVolumeImplied),
					button);
				_cacheNameToButtonMap.Add(getCacheName(buttonRegion, true, true, buttonColorKey.WorkingOrdersState, 
                   isNativeVolumeImplied),
					button);
			}

            string noFaceColorCacheName = getCacheName(buttonRegion, true, false, WorkingOrdersState.None, false);
            // The same region is passed for two schemes (NativeBuy and NativeImpliedBuy), and this
            // name has no implied or working-orders part, so the second call would add a duplicate
            // key without this check.
            if (!_cacheNameToButtonMap.ContainsKey(noFaceColorCacheName))
            {
                _cacheNameToButtonMap.Add(noFaceColorCacheName, _faceColorSchemeToButtonMap[ButtonColorKey.Common]);
            }
		}

        /// <summary>
        /// Builds the cache name for a button look. Colored names combine the region's base name,
        /// the working-orders value and 0 or 1 for implied volume; not-colored names are the base
        /// name alone.
        /// </summary>
        private static string getCacheName(SpreadNuggetRegion buttonRegion, bool isButtonTextVisible, bool isColored, 
            WorkingOrdersState workingOrdersState, bool isNativeVolumeImplied)
        {
            if (isColored)
            {
                // Both kinds of working orders share the None name, so these buttons draw with the
                // same cache and button as the None state.
                if (workingOrdersState == WorkingOrdersState.BothTypesOfWorkingOrders)
                    workingOrdersState = WorkingOrdersState.None;

                string colorCacheName = getCacheNameForColoredButton(buttonRegion, isButtonTextVisible);
                // Example: native sell region, text visible, implied volume true gives "nstc", a
                // dot, the working-orders value, a dot, and 1.
                return string.Format("{0}.{1}.{2}", colorCacheName, (int) workingOrdersState,
                    Convert.ToInt16(isNativeVolumeImplied));
            }
            else
            {
                return getCacheNameForNotColoredButton(buttonRegion, isButtonTextVisible);
            }
        }

        private static string getCacheName(NetChangeType netChangeType)
        {
            // Example: NetChangeType.Up gives "NC" followed by its enum value.
            return string.Format("NC{0}", (int)netChangeType);
        }

        /// <summary>
        /// Maps a region to its colored base name; price cell regions never show text, and regions
        /// not listed yield an empty name.
        /// </summary>
        private static string getCacheNameForColoredButton(SpreadNuggetRegion buttonRegion, bool isButtonTextVisible)
        {
            switch (buttonRegion)
            {
                // Synthetic Buy region
                case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion: return isButtonTextVisible ? SYNTHETIC_BUY_COLORED_BUTTON_WITH_TEXT : SYNTHETIC_BUY_COLORED_BUTTON_WITHOUT_TEXT;
                // Price cells of a side reuse that side's button name without text.
                case SpreadNuggetRegion.SyntheticBidPriceCellRegion: return SYNTHETIC_BUY_COLORED_BUTTON_WITHOUT_TEXT;

                // Synthetic Sell region
                case SpreadNuggetRegion.SyntheticMarketSellButtonRegion: return isButtonTextVisible ? SYNTHETIC_SELL_COLORED_BUTTON_WITH_TEXT : SYNTHETIC_SELL_COLORED_BUTTON_WITHOUT_TEXT;
                case SpreadNuggetRegion.SyntheticAskPriceCellRegion: return SYNTHETIC_SELL_COLORED_BUTTON_WITHOUT_TEXT;

                // Native Buy region
                case SpreadNuggetRegion.NativeMarketBuyButtonRegion: return isButtonTextVisible ? NATIVE_BUY_COLORED_BUTTON_WITH_TEXT : NATIVE_BUY_COLORED_BUTTON_WITHOUT_TEXT;
                case SpreadNuggetRegion.NativeBidPriceCellRegion: return NATIVE_BUY_COLORED_BUTTON_WITHOUT_TEXT;

                // Native Sell region
                case SpreadNuggetRegion.NativeMarketSellButtonRegion: return isButtonTextVisible ? NATIVE_SELL_COLORED_BUTTON_WITH_TEXT : NATIVE_SELL_COLORED_BUTTON_WITHOUT_TEXT;
                case SpreadNuggetRegion.NativeAskPriceCellRegion: return NATIVE_SELL_COLORED_BUTTON_WITHOUT_TEXT;

                default: return string.Empty;
            }
        }

		/// <summary>
		/// Maps a region to its not-colored base name; price cells and every without-text case give
		/// "b", the Common button's cache.
		/// </summary>
		private static string getCacheNameForNotColoredButton(SpreadNuggetRegion buttonRegion, bool isButtonTextVisible)
		{
			switch (buttonRegion)
			{
                // Synthetic Buy region
			    case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion: return isButtonTextVisible ? SYNTHETIC_BUY_BUTTON_WITH_TEXT : SYNTHETIC_BUY_BUTTON_WITHOUT_TEXT;
			    // The literal equals BUTTON_WITHOUT_TEXT, so this resolves to the Common cache.
			    case SpreadNuggetRegion.SyntheticBidPriceCellRegion: return "b";

			    // Synthetic Sell region
			    case SpreadNuggetRegion.SyntheticMarketSellButtonRegion: return isButtonTextVisible ? SYNTHETIC_SELL_BUTTON_WITH_TEXT : SYNTHETIC_SELL_BUTTON_WITHOUT_TEXT;
			    case SpreadNuggetRegion.SyntheticAskPriceCellRegion: return "b";

			    // Native Buy region
			    case SpreadNuggetRegion.NativeMarketBuyButtonRegion: return isButtonTextVisible ? NATIVE_BUY_BUTTON_WITH_TEXT : NATIVE_BUY_BUTTON_WITHOUT_TEXT;
			    case SpreadNuggetRegion.NativeBidPriceCellRegion: return "b";

			    // Native Sell region
			    case SpreadNuggetRegion.NativeMarketSellButtonRegion: return isButtonTextVisible ? NATIVE_SELL_BUTTON_WITH_TEXT : NATIVE_SELL_BUTTON_WITHOUT_TEXT;
			    case SpreadNuggetRegion.NativeAskPriceCellRegion: return "b";

			    // An empty name is not in the name table, so a draw that reaches it finds no
			    // button and returns false.
			    default: return string.Empty;
			}
		}

		private void initializeButtonControls()
		{
			foreach (Button button in _faceColorSchemeToButtonMap.Values)
			{
				initializeButtonControl(button);
			}

            foreach (Button button in _netChangeToButtonMap.Values)
            {
                initializeButtonControl(button);
            }
		}

        /// <summary>
        /// Sets fixed sizing so the Size setter alone decides the button size, with a transparent
        /// back color as the first appearance before ApplyStyle.
        /// </summary>
        private static void initializeButtonControl(Button button)
        {
            button.Appearance = AppearanceStyle.NoBorders;
            button.Padding = new System.Windows.Forms.Padding(8, 1, 8, 3);
            button.AutoHeight = false;
            button.AutoWidth = false;
            button.AutoSize = false;

            QUAREVIAProButtonUtils.SetAppearance(button, Color.Empty, Color.Transparent, Color.Empty, Color.Empty);
        }

		private void setSizeToButtonControls(Size size)
		{
			foreach (Button button in _faceColorSchemeToButtonMap.Values)
			{
				button.Size = size;
			}

		    foreach (Button button in _netChangeToButtonMap.Values)
		    {
		        button.Size = size;
		    }
		} // setSizeToButtonControls

        /// <summary>
        /// Face color comes from the style per key; highlight, shadow and appearance style are
        /// shared by all buttons.
        /// </summary>
        private void applyStyleToButtonControl(ButtonColorKey buttonColorKey)
        {
            Button button = _faceColorSchemeToButtonMap[buttonColorKey];
            Color buttonFaceColor = _parentLayout.NuggetStyle.GetButtonFaceColor(buttonColorKey);
            applyStyleToButtonControl(button, buttonFaceColor);
        }

        private void applyStyleToButtonControl(NetChangeType netChangeType)
        {
            Button button = _netChangeToButtonMap[netChangeType];
            // Net change buttons use the back color of the style's net change colors as their
            // face.
            Color buttonFaceColor = _parentLayout.NuggetStyle.GetNetChangeColors(netChangeType).BackColor;
            applyStyleToButtonControl(button, buttonFaceColor);
        }

        private void applyStyleToButtonControl(Button button, Color buttonFaceColor)
        {
            SpreadNuggetStyle nuggetStyle = _parentLayout.NuggetStyle;
            QUAREVIAProButtonUtils.ChangeStyle(button, nuggetStyle.AppearanceStyle);
            QUAREVIAProButtonUtils.SetAppearance(button, buttonFaceColor, Color.Transparent, 
                nuggetStyle.ButtonHighlightColor, nuggetStyle.ButtonShadowColor);
        }
        
        /// <summary>
        /// Net change images carry no text.
        /// </summary>
        private void applyStyleToImageCache(NetChangeType netChangeType)
        {
            string netChangeCacheName = getCacheName(netChangeType);
            ButtonDrawSettings netChangeDrawSettings = InitializeButtonImageCache(netChangeCacheName);
            // Null text settings mean the cache renders the button with no text.
            netChangeDrawSettings.TextDrawSettings = null;
        }

        /// <summary>
        /// Scheme selects the region whose caches are reset; the implied schemes reuse the native
        /// button regions with the implied flag set.
        /// </summary>
        private void applyStyleToImageCache(ButtonColorKey buttonColorKey)
        {
            switch (buttonColorKey.ColorScheme)
            {
                case ButtonFaceColorScheme.Common:
                    applyStyleToImageCacheOfCommonButton();
                    break;

                case ButtonFaceColorScheme.SyntheticBuy:
                    applyStyleToImageCache(SpreadNuggetRegion.SyntheticMarketBuyButtonRegion, buttonColorKey.WorkingOrdersState, false);
                    break;

                case ButtonFaceColorScheme.SyntheticSell:
                    applyStyleToImageCache(SpreadNuggetRegion.SyntheticMarketSellButtonRegion, buttonColorKey.WorkingOrdersState, false);
                    break;

                case ButtonFaceColorScheme.NativeBuy:
                    applyStyleToImageCache(SpreadNuggetRegion.NativeMarketBuyButtonRegion, buttonColorKey.WorkingOrdersState, false);
                    break;

                case ButtonFaceColorScheme.NativeSell:
                    applyStyleToImageCache(SpreadNuggetRegion.NativeMarketSellButtonRegion, buttonColorKey.WorkingOrdersState, false);
                    break;

                case ButtonFaceColorScheme.NativeImpliedBuy:
                    applyStyleToImageCache(SpreadNuggetRegion.NativeMarketBuyButtonRegion, buttonColorKey.WorkingOrdersState, true);
                    break;

                case ButtonFaceColorScheme.NativeImpliedSell:
                    applyStyleToImageCache(SpreadNuggetRegion.NativeMarketSellButtonRegion, buttonColorKey.WorkingOrdersState, true);
                    break;
            }
        }
        /// <summary>
        /// The Common button only has the text-free "b" cache.
        /// </summary>
        private void applyStyleToImageCacheOfCommonButton()
        {
            ButtonDrawSettings commonNotColoredButtonTextSettings = InitializeButtonImageCache(BUTTON_WITHOUT_TEXT);
            commonNotColoredButtonTextSettings.TextDrawSettings = null;
        }

        /// <summary>
        /// Resets three caches for one region and working-orders state: colored without text,
        /// colored with text, and not colored with text. Not-colored without text maps to "b",
        /// reset by the Common branch.
        /// </summary>
        private void applyStyleToImageCache(SpreadNuggetRegion buttonRegion, WorkingOrdersState workingOrdersState, 
            bool isNativeVolumeImplied)
        {
            // Colored button without text in cache
            ButtonDrawSettings notColoredButtonTextSettings = InitializeButtonImageCache(getCacheName(buttonRegion, false, 
                true, workingOrdersState, isNativeVolumeImplied));
            notColoredButtonTextSettings.TextDrawSettings = null;

            SpreadNuggetStyle nuggetStyle = _parentLayout.NuggetStyle;

            // Colored button with text in cache
            Color normalTextColor, inactiveTextColor;
            string text;
            // The style supplies the text and its normal and inactive colors for this region.
            nuggetStyle.GetColoredButtonTextSettings(buttonRegion, out normalTextColor, out inactiveTextColor, out text);
            string priceFontFamilyName = _parentLayout.LayoutMetrics.PriceFontName;
            // Button text uses the price font family at the DOM volume size in pixels, read from
            // the layout metrics at call time, so a metrics change needs another ApplyStyle.
            float domVolumeFontSize = _parentLayout.LayoutMetrics.DomVolumeFontSize;
            ButtonDrawSettings coloredButtonWithTextSettings = InitializeButtonImageCache(getCacheName(buttonRegion, true, true, workingOrdersState, isNativeVolumeImplied));
            coloredButtonWithTextSettings.TextDrawSettings = new ButtonTextDrawSettings(text, new FontData(priceFontFamilyName, domVolumeFontSize, FontStyle.Regular, GraphicsUnit.Pixel));
            coloredButtonWithTextSettings.TextDrawSettings.InactiveTextColor = inactiveTextColor;
            coloredButtonWithTextSettings.TextDrawSettings.NormalTextColor = normalTextColor;
            
            // Not colored button with text in cache
            ButtonDrawSettings notColoredButtonWithTextSettings = InitializeButtonImageCache(getCacheName(buttonRegion, true, false, 
                workingOrdersState, isNativeVolumeImplied));
            notColoredButtonWithTextSettings.TextDrawSettings = new ButtonTextDrawSettings(text, new FontData(priceFontFamilyName, domVolumeFontSize, FontStyle.Regular, GraphicsUnit.Pixel));
            // Not-colored buttons take the inactive text color from the style, not the
            // region-specific one used for colored buttons.
            notColoredButtonWithTextSettings.TextDrawSettings.InactiveTextColor = nuggetStyle.ButtonInactiveTextColor;
            notColoredButtonWithTextSettings.TextDrawSettings.NormalTextColor = normalTextColor;
        }

	    #endregion

        #region IDisposable

     	/// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
		public void Dispose()
		{
			// Unsubscribes first so a display change during teardown cannot clear caches while the
			// buttons are disposed.
			unsubscribeFromDisplaySettingsChanged();
			clearCachedImages();
			clearButtonControls();
		}

        #endregion

        #region Internal properties

        /// <summary>
        /// Number of named image caches created so far; zero until ApplyStyle or
        /// InitializeButtonImageCache runs.
        /// </summary>
        internal int CachedButtonsCount
		{
			get { return _buttonCache.Count; }
		}

		#endregion
	}
} // namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
