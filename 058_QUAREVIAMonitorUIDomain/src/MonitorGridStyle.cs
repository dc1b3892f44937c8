using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Utility.Thermometer;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.UI.Domain
{
	/// <summary>
	/// Style object that holds all things that are up to change in visuals of the Monitor view.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class MonitorGridStyle : MonitorPanelStyleBase
	{
		#region Public static members
		public static readonly bool DefaultAreStudiesColored = false;
		public static readonly bool DefaultToShowHighLowIndication = true;
		public static readonly bool DefaultToShowAverageFillPriceIndication = true;
		public static readonly bool DefaultIsSymbolColoringUsed = true;
		public static readonly bool DefaultUseSlimRowAutoHeight = false;
		public static readonly bool DefaultShowRowHeadersColumn = true;

		public static readonly Color DefaultRowColumnDividerColor = TreeListTableStyle.DefaultRowColumnDividerColor;
		public static readonly Color DefaultOddRowBackColor = TreeListTableStyle.DefaultOddRowBackColor;
		public static readonly Color DefaultEvenRowBackColor = TreeListTableStyle.DefaultEvenRowBackColor;
		public static readonly Color DefaultTableBorderColor = TreeListTableStyle.DefaultTableBorderColor;
		public static readonly Color DefaultDisabledTextColor = Color.FromArgb(132, 132, 132);
		public static readonly Color DefaultCellStatusBackColor = Color.FromArgb(200, 200, 200);
		public static readonly Color DefaultCellStatusForeColor = Color.Black;
		public static readonly Color DefaultCellWithDataInProgessBackColor = Color.Empty;
		
		public static readonly Color DefaultFocusedCellBorderColor = Color.DarkOrange;
		public static readonly Color DefaultAsteriskColor = Color.FromArgb(255, 0, 0);
		public static readonly Color DefaultModificationMarkerColor = Color.FromArgb(255, 0, 0);

		public static readonly Color DefaultPriceHighlightingColorDark = Color.Black;
		public static readonly Color DefaultPriceHighlightingColorLight = Color.White;
		public static readonly Color HighPriceIndicatorBrightColor = Color.FromArgb(0x00, 0xFF, 0x00);
		public static readonly Color HighPriceIndicatorDarkColor = Color.FromArgb(0x00, 0x66, 0x00);
		public static readonly Color LowPriceIndicatorBrightColor = Color.FromArgb(0xFF, 0x00, 0x00);
		public static readonly Color LowPriceIndicatorDarkColor = Color.FromArgb(0xD6, 0x00, 0x00);
		/// <summary>
		/// Brightness at or below 60 counts as a dark background for picking price indicator and
		/// highlight colors.
		/// </summary>
		private const int PRICE_HIGHLIGHT_THRESHOLD_BRIGHTNESS = 60;
		/// <summary>
		/// The separator is darkened when the divider brightness is at or above 50 and brightened
		/// otherwise, by the offset on the next line.
		/// </summary>
		private const int SUPPRESSION_RANGE_THRESHOLD_BRIGHTNESS = 50;
		private const int SUPPRESION_RANGE_BRIGHTNESS_OFFSET = 30;
		#endregion

		#region Public fields
	    public const bool DEFAULT_IS_PRICE_COLORING_USED = false;
		public const bool DEFAULT_IS_TRADE_COLORING_USED = false;
		public const TradeColoringMode DEFAULT_TRADE_COLORING_MODE = TradeColoringMode.BySign;

		private bool _isTradeColoringUsed;
		private TradeColoringMode _tradeColoringMode;
		#endregion

		#region Private constants
		private const string ASTERISK = "*";
		private const double DEFAULT_NEW_HI_LO_PERCENTAGE = 10;
		private const bool DEFAULT_HIGHLIGHT_LAST_TRADE = false;
		#endregion

		#region Private static fields
		/// <summary>
		/// The font to use when displaying asterisks for symbols newer than last received history timestamp.
		/// </summary>
		private static readonly Font _asteriskFont = new Font("Tahoma", 8.25f);
		#endregion

		#region Private fields
		private Color _rowColumnDividerColor = DefaultRowColumnDividerColor;
		private Color _oddRowBackColor = DefaultOddRowBackColor;
		private Color _evenRowBackColor = DefaultEvenRowBackColor;
		private Color _tableBorderColor = DefaultTableBorderColor;
		private Color _disabledTextColor = DefaultDisabledTextColor;
		private Color _cellWithDataInProgessBackColor = DefaultCellWithDataInProgessBackColor;
		private Color _cellWithUnavailableDataBackColor = DefaultCellStatusBackColor;
		private Color _cellWithUnavailableDataForeColor = DefaultCellStatusForeColor;
		private Color _cellWithNotConfiguredDataRequestBackColor = DefaultCellStatusBackColor;
		private Color _cellWithNotConfiguredDataRequestForeColor = DefaultCellStatusForeColor;
		private Color _asteriskColor = DefaultAsteriskColor;
		private Color _modificationMarkerColor = DefaultModificationMarkerColor;

		private Color _thermometerHighColor = ThermometerStyle.DefaultThermometerHighColor;
		private Color _thermometerLowColor = ThermometerStyle.DefaultThermometerLowColor;
		private Color _thermometerOpenColor = ThermometerStyle.DefaultThermometerMarkColor;
		private Color _thermometerBorderColor = ThermometerStyle.DefaultThermometerBorderColor;

		private bool _isSymbolColoringUsed = DefaultIsSymbolColoringUsed;
		private bool _areStudiesColored = DefaultAreStudiesColored;
		private bool _toShowHighLowIndication = DefaultToShowHighLowIndication;
		private bool _toShowAverageFillPriceIndication = DefaultToShowAverageFillPriceIndication;
		/// <summary>
		/// Left, top, right, bottom margins around the thermometer inside the price cell.
		/// </summary>
		private Padding _thermometerPadding = new Padding(6, 4, 6, 2);
		private double _newHiLoPercentage = DEFAULT_NEW_HI_LO_PERCENTAGE;

		private bool _isPriceColoringUsed;

		private Image _asteriskImage;
		private Image _modificationMarkerImage;

		private FontSizingStyle _priceFontSizingStyle;
		private SystemWideColorsStyle _systemWideColorsStyle;
		private GlobalTradingPreferencesStyle _globalTradingPreferencesStyle;
		private MonitorGridTradingDragDropStyle _tradingDragDropStyle;

		private bool _useSlimRowAutoHeight = DefaultUseSlimRowAutoHeight;
		private bool _showRowHeadersColumn = DefaultShowRowHeadersColumn;

		private bool _highlightLastTrade;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MonitorGridStyle"/> class.
		/// </summary>
		public MonitorGridStyle()
		{
			// Both constructors share this setup, so a style built with or without a parent always
			// has its sub-styles and separator color in place.
			initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MonitorGridStyle"/> class.
		/// </summary>
		/// <param name="parentStyle">Style object of the parent of this style object.</param>
		public MonitorGridStyle(ControlStyleBase parentStyle)
			: base(parentStyle)
		{
			initialize();
		}
		#endregion

		#region Public properties
		public SystemWideColorsStyle SystemWideColorsStyle
		{
			get { return _systemWideColorsStyle; }
		}

		public GlobalTradingPreferencesStyle GlobalTradingPreferencesStyle
		{
			get { return _globalTradingPreferencesStyle; }
		}

		public FontSizingStyle PriceFontSizingStyle
		{
			get { return _priceFontSizingStyle; }
		}

		public MonitorGridTradingDragDropStyle TradingDragDropStyle
		{
			get { return _tradingDragDropStyle; }
		}

		/// <summary>
		/// Gets or sets the color to be used for grid's rows/columns dividers.
		/// </summary>
		public Color RowColumnDividerColor
		{
			get { return _rowColumnDividerColor; }
			set { UpdateProperty(ref _rowColumnDividerColor, value); }
		}

		/// <summary>
		/// Never set directly; it always follows RowColumnDividerColor, recomputed at construction
		/// and on every change notification.
		/// </summary>
		public Color StpLmtSeparatorColor { get; private set; }

		/// <summary>
		/// Gets or sets the background color to be used for odd grid rows.
		/// </summary>
		public Color OddRowBackColor
		{
			get { return _oddRowBackColor; }
			set { UpdateProperty(ref _oddRowBackColor, value); }
		}

		/// <summary>
		/// Gets or sets the background color to be used for even grid rows.
		/// </summary>
		public Color EvenRowBackColor
		{
			get { return _evenRowBackColor; }
			set { UpdateProperty(ref _evenRowBackColor, value); }
		}

		/// <summary>
		/// Gets or sets the color to be used for a grid border.
		/// </summary>		
		public Color TableBorderColor
		{
			get { return _tableBorderColor; }
			set { UpdateProperty(ref _tableBorderColor, value); }
		}

		/// <summary>
		/// Gets or sets the color to be used for text in the disabled state.
		/// </summary>
		public Color DisabledTextColor
		{
			get { return _disabledTextColor; }
			set { UpdateProperty(ref _disabledTextColor, value); }
		}

		/// <summary>
		/// Gets or sets the back color for cells with data being received.
		/// </summary>
		public Color CellWithDataInProgessBackColor
		{
			get { return _cellWithDataInProgessBackColor; }
			set { UpdateProperty(ref _cellWithDataInProgessBackColor, value); }
		}

		/// <summary>
		/// Gets or sets the back color for cells with the unavailable data.
		/// </summary>
		public Color CellWithUnavailableDataBackColor
		{
			get { return _cellWithUnavailableDataBackColor; }
			set { UpdateProperty(ref _cellWithUnavailableDataBackColor, value); }
		}

		/// <summary>
		/// Gets or sets the fore color for cells with the unavailable data.
		/// </summary>
		public Color CellWithUnavailableDataForeColor
		{
			get { return _cellWithUnavailableDataForeColor; }
			set { UpdateProperty(ref _cellWithUnavailableDataForeColor, value); }
		}

		/// <summary>
		/// Gets or sets the back color for cells with the not configured data.
		/// </summary>
		public Color CellWithNotConfiguredDataRequestBackColor
		{
			get { return _cellWithNotConfiguredDataRequestBackColor; }
			set { UpdateProperty(ref _cellWithNotConfiguredDataRequestBackColor, value); }
		}

		/// <summary>
		/// Gets or sets the fore color for cells with the not configured data.
		/// </summary>
		public Color CellWithNotConfiguredDataRequestForeColor
		{
			get { return _cellWithNotConfiguredDataRequestForeColor; }
			set { UpdateProperty(ref _cellWithNotConfiguredDataRequestForeColor, value); }
		}

		/// <summary>
		/// Gets or sets the color to be used for asterisks for symbols newer than last received history timestamp.
		/// </summary>
		public Color AsteriskColor
		{
			get { return _asteriskColor; }

			set
			{
				if (_asteriskColor != value)
				{
					_asteriskColor = value;

					// Need to reset the cached asterisk image;
					_ = DisposeUtility.Dispose(ref _asteriskImage);
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color to be used for the "Modification Marker" (the small triangle in the upper left hand corner of a cell that has a valid 
		/// alert condition) in all monitors.
		/// </summary>
		public Color ModificationMarkerColor
		{
			get { return _modificationMarkerColor; }

			set
			{
				if (_modificationMarkerColor != value)
				{
					_modificationMarkerColor = value;

					// Need to reset the cached modification marker image;
					_ = DisposeUtility.Dispose(ref _modificationMarkerImage);
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets padding for thermometer (bid-ask or last-range) control that's displayed in the grid cell together with price. Only applicable for
		/// grid configured to display bid-ask or last-range data as two distinct prices in the grid table cell.
		/// </summary>
		public Padding ThermometerPadding
		{
			get { return _thermometerPadding; }
			set { UpdateProperty(ref _thermometerPadding, value); }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether Monitor cells should be colored based on price change.
		/// </summary>
		public bool IsPriceColoringUsed
		{
			get { return _isPriceColoringUsed; }
			set { UpdateProperty(ref _isPriceColoringUsed, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether Monitor cells should be colored based on trade change. 
		/// </summary>
		public bool IsTradeColoringUsed
		{
			get { return _isTradeColoringUsed; }
			set { UpdateProperty(ref _isTradeColoringUsed, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating the mode used to color Monitor cells based on trade change. <see cref="IsTradeColoringUsed"/>.
		/// </summary>
		public TradeColoringMode TradeColoringMode
		{
			get { return _tradeColoringMode; }
			set { UpdateProperty(ref _tradeColoringMode, value); }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether Monitor symbol cells should be colored based on symbol status.
		/// </summary>
		public bool IsSymbolColoringUsed
		{
			get { return _isSymbolColoringUsed; }
			set { UpdateProperty(ref _isSymbolColoringUsed, value); }
		}

		/// <summary>
		/// Gets or sets the color to be used to draw borders of all visible Monitor thermometers.
		/// </summary>
		public Color ThermometerBorderColor
		{
			get { return _thermometerBorderColor; }
			set { UpdateProperty(ref _thermometerBorderColor, value); }
		}

		/// <summary>
		/// Gets or sets the color to be used to draw marks of all visible bid-ask Monitor thermometers.
		/// </summary>
		public Color ThermometerOpenColor
		{
			get { return _thermometerOpenColor; }
			set { UpdateProperty(ref _thermometerOpenColor, value); }
		}

		/// <summary>
		/// Gets or sets the low color to be used to fill backgrounds of all visible Monitor bid-ask thermometers that have high/low.
		/// </summary>
		public Color ThermometerLowColor
		{
			get { return _thermometerLowColor; }
			set { UpdateProperty(ref _thermometerLowColor, value); }
		}

		/// <summary>
		/// Gets or sets the high color to be used to fill backgrounds of all visible Monitor bid-ask thermometers that have high/low.
		/// </summary>
		public Color ThermometerHighColor
		{
			get { return _thermometerHighColor; }
			set { UpdateProperty(ref _thermometerHighColor, value); }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether studies which have fill colors should display those fill colors.
		/// </summary>
		public bool AreStudiesColored
		{
			get { return _areStudiesColored; }
			set { UpdateProperty(ref _areStudiesColored, value); }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether background color fill should be displayed for major highs and lows.
		/// </summary>
		public bool ToShowHighLowIndication
		{
			get { return _toShowHighLowIndication; }
			set { UpdateProperty(ref _toShowHighLowIndication, value); }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether individual fill price should be displayed.
		/// </summary>
		public bool ToShowAverageFillPriceIndication
		{
			get { return _toShowAverageFillPriceIndication; }
			set { UpdateProperty(ref _toShowAverageFillPriceIndication, value); }
		}

		/// <summary>
		/// Gets or sets percentage of the New High-Low range that should be applied at the next interval.
		/// </summary>
		public double NewHiLoPercentage
		{
			get { return _newHiLoPercentage; }

			set
			{
				// Values outside 0 to 100 are rejected before the field changes, so the stored
				// percentage always stays in that range.
				QUAREVIAUtils.VerifyArgumentInRange(value, 0d, 100d, "NewHiLoPercentage");
				UpdateProperty(ref _newHiLoPercentage, value);
			}
		}

		/// <summary>
		/// Gets new hi lo percentage that should be used in coloring algorithms. If <see cref="IsPriceColoringUsed"/> property
		/// value is false, this property returns default new hi lo percentage instead of the value that is set in the style object.
		/// This property is for internal use only. If you need to display percentage value shown in the view, use 
		/// <see cref="NewHiLoPercentage"/> value.
		/// </summary>
		public double NewHiLoPercentageForDisplay
		{
			// While price coloring is off, callers get the fixed 10 instead of the stored value,
			// which still survives so it returns once coloring is turned back on.
			get { return IsPriceColoringUsed ? NewHiLoPercentage : DEFAULT_NEW_HI_LO_PERCENTAGE; }
		}

		/// <summary>
		/// Gets or sets a boolean indicating whether row heights should be adjusted automatically to make the slimmest rows.
		/// </summary>
		public bool UseSlimRowAutoHeight
		{
			get { return _useSlimRowAutoHeight; }
			set { UpdateProperty(ref _useSlimRowAutoHeight, value); }
		}
		
		/// <summary>
		/// Gets or sets a boolean indicating whether the row headers column is shown.
		/// </summary>
		public bool ShowRowHeadersColumn
		{
			get { return _showRowHeadersColumn; }
			set { UpdateProperty(ref _showRowHeadersColumn, value); }
		}

		/// <summary>
		/// Gets or sets a boolean indicating whether the last traded cell item should be highlighted.
		/// </summary>
		public bool HighlightLastTrade
		{
			get { return _highlightLastTrade; }
			set { UpdateProperty(ref _highlightLastTrade, value); }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Assigns the given style to the current one.
		/// </summary>
		/// <param name="other">Style to assign to the current one.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="other"/> is null.</exception>
		public void Assign(MonitorGridStyle other)
		{
			// Fails before BeginEdit, so a null argument never leaves the style in an open edit.
			QUAREVIAUtils.VerifyArgumentNotNull(other, "other");

			// Edits are batched so the many setters below raise a single change notification at
			// EndEdit instead of one per property.
			BeginEdit();
			base.Assign(other);

			// MonitorGridStyle properties
			CellWithDataInProgessBackColor = other.CellWithDataInProgessBackColor;
			CellWithUnavailableDataBackColor = other.CellWithUnavailableDataBackColor;
			CellWithUnavailableDataForeColor = other.CellWithUnavailableDataForeColor;
			CellWithNotConfiguredDataRequestBackColor = other.CellWithNotConfiguredDataRequestBackColor;
			CellWithNotConfiguredDataRequestForeColor = other.CellWithNotConfiguredDataRequestForeColor;
			RowColumnDividerColor = other.RowColumnDividerColor;
			OddRowBackColor = other.OddRowBackColor;
			EvenRowBackColor = other.EvenRowBackColor;
			TableBorderColor = other.TableBorderColor;
			IsSymbolColoringUsed = other.IsSymbolColoringUsed;
			AsteriskColor = other.AsteriskColor;
			ModificationMarkerColor = other.ModificationMarkerColor;
			AreStudiesColored = other.AreStudiesColored;
			ToShowHighLowIndication = other.ToShowHighLowIndication;
			ToShowAverageFillPriceIndication = other.ToShowAverageFillPriceIndication;
			IsPriceColoringUsed = other.IsPriceColoringUsed;
			IsTradeColoringUsed = other.IsTradeColoringUsed;
			TradeColoringMode = other.TradeColoringMode;
			ThermometerHighColor = other.ThermometerHighColor;
			ThermometerLowColor = other.ThermometerLowColor;
			ThermometerOpenColor = other.ThermometerOpenColor;
			ThermometerBorderColor = other.ThermometerBorderColor;
			NewHiLoPercentage = other.NewHiLoPercentage;
			UseSlimRowAutoHeight = other.UseSlimRowAutoHeight;
			ShowRowHeadersColumn = other.ShowRowHeadersColumn;
			HighlightLastTrade = other.HighlightLastTrade;

			// Style object properties 
			_systemWideColorsStyle.Assign(other.SystemWideColorsStyle);
			_globalTradingPreferencesStyle.Assign(other.GlobalTradingPreferencesStyle);

			EndEdit(true);
		}

		/// <summary>
		/// Gets the asterisk image.
		/// </summary>
		/// <returns>The asterisk image.</returns>
		public Image GetAsteriskImage(Graphics g)
		{
			// The image is created lazily on first request and reused afterwards, so the Graphics
			// passed on the first call decides the bitmap's compatible format for every later
			// caller until the color changes.
			_asteriskImage = _asteriskImage ?? createAsteriskImage(g);
			return _asteriskImage;
		}

		/// <summary>
		/// Gets the "Modification Marker" (the small triangle in the upper left hand corner of a cell that has a valid alert condition.
		/// </summary>
		/// <returns>The "Modification Marker".</returns>
		public Image GetModificationMarkerImage(Graphics g)
		{
			// Same lazy caching as the asterisk: only the first call's Graphics matters until
			// ModificationMarkerColor changes or the style is disposed.
			_modificationMarkerImage = _modificationMarkerImage ?? createModificationMarkerImage(g);
			return _modificationMarkerImage;
		}

		/// <summary>
		/// Gets the background color for the specific monitor cell status like data-in-progress or data-unavailable.
		/// </summary>
		/// <param name="cellStatus">Monitor cell status.</param>
		/// <returns>The background color corresponding to the specified cell status.</returns>
		public Color GetCellStatusBackColor(MonitorCellStatus cellStatus)
		{
			switch (cellStatus)
			{
				case MonitorCellStatus.DataInProgress:
					return CellWithDataInProgessBackColor;
				case MonitorCellStatus.NewCellWithUnavailableData:
				case MonitorCellStatus.NewCellWithUnavailableDataClearOldDataValue:
				case MonitorCellStatus.CellWithUnavailableData:
				case MonitorCellStatus.CellHolderSymbolDoesNotExist:
					return CellWithUnavailableDataBackColor;
				case MonitorCellStatus.CellHolderConfigurationIsIncompleteOrInvalid:
				case MonitorCellStatus.CellHolderFilterFailed:
					return CellWithNotConfiguredDataRequestBackColor;
				// Statuses not listed here get an empty color, meaning the cell keeps its normal
				// background.
				default:
					return Color.Empty;
			}
		}

		/// <summary>
		/// Gets the fore color for the specific monitor cell status like data-in-progress or data-unavailable.
		/// </summary>
		/// <param name="cellStatus">Monitor cell status.</param>
		/// <returns>The foreground color corresponding to the specified cell status.</returns>
		public Color GetCellStatusForeColor(MonitorCellStatus cellStatus)
		{
			switch (cellStatus)
			{
				case MonitorCellStatus.NewCellWithUnavailableData:
				case MonitorCellStatus.NewCellWithUnavailableDataClearOldDataValue:
				case MonitorCellStatus.CellWithUnavailableData:
				// Data in progress shares the unavailable-data fore color even though its back
				// color has a separate setting, so changing one of these back colors leaves the
				// text color of the other status alone.
				case MonitorCellStatus.DataInProgress:
				case MonitorCellStatus.CellHolderSymbolDoesNotExist:
					return CellWithUnavailableDataForeColor;

				case MonitorCellStatus.CellHolderConfigurationIsIncompleteOrInvalid:
				case MonitorCellStatus.CellHolderFilterFailed:
					return CellWithNotConfiguredDataRequestForeColor;
				default:
					return Color.Empty;
			}
		}

		/// <summary>
		/// Gets symbol status colors.
		/// </summary>
		/// <param name="symbolSpecification">Symbol spec instance.</param>
		public BasicColors GetSymbolStatusColors(SymbolSpecification symbolSpecification)
		{
			BasicColors result = new BasicColors();
			// Checks run in priority order: a failed resolve wins over delayed, delayed over
			// end-of-day, end-of-day over synthetic. A symbol matching none of them gets default
			// colors.
			if (symbolSpecification.ResolveState == ResolveState.Unresolved)
			{
				result.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolUnknownBackColor);
				result.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolUnknownForeColor);
			}
			else if (symbolSpecification.IsSymbolDelayed)
			{
				result.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolDelayedBackColor);
				result.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolDelayedForeColor);
			}
			else if (symbolSpecification.IsEodSymbol)
			{
				result.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolEodBackColor);
				result.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolEodForeColor);
			}
			else if (symbolSpecification.IsSyntheticUds)
			{
				result.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolUdsBackColor);
				result.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorSymbolUdsForeColor);
			}

			return result;
		}

		/// <summary>
		/// Gets trade change colors.
		/// </summary>
		public BasicColors GetTradeChangeColors(PriceDisplayHint priceDisplayHint)
		{
			BasicColors basicColors = new BasicColors();

			// With trade coloring off the result holds default colors, which callers treat as no
			// override.
			if (!IsTradeColoringUsed)
			{
				return basicColors;
			}

			// Sign-based coloring is also the fallback when the aggressive side is Unknown, so
			// ByAggressiveSide mode still colors trades whose side could not be determined.
			if (TradeColoringMode == TradeColoringMode.BySign || priceDisplayHint.AggressiveTradeSide == TradeSide.Undefined)
			{
				// Coloring by sign.
				switch (priceDisplayHint.TradeChangeType)
				{
					case TradeChangeType.Down:
						basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorTickDownBackColor);
						basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorTickDownForeColor);
						break;

					case TradeChangeType.Up:
						basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorTickUpBackColor);
						basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorTickUpForeColor);
						break;

					case TradeChangeType.Flat:
						basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorTickUnchBackColor);
						basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorTickUnchForeColor);
						break;
				}
			}
			else if (TradeColoringMode == TradeColoringMode.ByAggressiveSide)
			{
				// Coloring by aggressive side.
				switch (priceDisplayHint.AggressiveTradeSide)
				{
					case TradeSide.Buy:
						basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorAggressiveBidBackColor);
						basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorAggressiveBidForeColor);
						break;

					case TradeSide.Sell:
						basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorAggressiveAskBackColor);
						basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorAggressiveAskForeColor);
						break;
				}
			}

			return basicColors;
		}

		public BasicColors GetNetChangeColors(NetChangeType netChangeType)
		{
			BasicColors basicColors = new BasicColors();
			// With price coloring off no net-change colors are applied, whatever the change type.
			if (!IsPriceColoringUsed)
			{
				return basicColors;
			}

			switch (netChangeType)
			{
				case NetChangeType.Negative:
					basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorPriceDownBackColor);
					basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorPriceDownForeColor);
					break;

				case NetChangeType.Positive:
					basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorPriceUpBackColor);
					basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorPriceUpForeColor);
					break;

				case NetChangeType.Flat:
					basicColors.BackColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorPriceUnchBackColor);
					basicColors.ForeColor = _systemWideColorsStyle.GetValue(SystemWideColors.MonitorPriceUnchForeColor);
					break;
			}

			return basicColors;
		}

		/// <summary>
		/// Gets backcolor to use when cell's display hint TickRange member is equal to current one.
		/// </summary>
		/// <param name="tickRange">TickRange value to get new hi lo color for.</param>
		/// <returns>New high or new low color; empty color if not a TickRange value.</returns>
		public Color GetNewHighLowColor(TickRange? tickRange)
		{
			// A missing tick range or any value other than NewLow or NewHigh returns an empty
			// color, telling the caller not to override the back color.
			if (!tickRange.HasValue)
			{
				return Color.Empty;
			}

			switch (tickRange.Value)
			{
				case TickRange.NewLow:
					return _systemWideColorsStyle.GetValue(SystemWideColors.MonitorNewLowBackColor);

				case TickRange.NewHigh:
					return _systemWideColorsStyle.GetValue(SystemWideColors.MonitorNewHighBackColor);
			}

			return Color.Empty;
		}

		/// <summary>
		/// Gets price indicator suggested color to display when low bid or low ask is indicated in the Bid & Ask or Last & Range style of cell.
		/// </summary>
		/// <param name="brightness">Brightness of the cell background color.</param>
		/// <returns>The suggested color to use.</returns>
		public static Color GetLowColorForPriceCell(int brightness)
		{
			// Backgrounds of brightness 60 or less get the bright red, anything brighter gets the
			// dark red, to keep the indicator readable against the cell.
			return brightness <= PRICE_HIGHLIGHT_THRESHOLD_BRIGHTNESS ? LowPriceIndicatorBrightColor : LowPriceIndicatorDarkColor;
		}

		/// <summary>
		/// Gets price indicator suggested color to display when a high bid or high ask is indicated in the Bid & Ask or Last & Range style of cell.
		/// </summary>
		/// <param name="brightness">Brightness of the cell background color.</param>
		/// <returns>The suggested color to use.</returns>
		public static Color GetHighColorForPriceCell(int brightness)
		{
			// Same threshold as the low indicator: brightness 60 or less gets the bright green,
			// above that the dark green.
			return brightness <= PRICE_HIGHLIGHT_THRESHOLD_BRIGHTNESS ? HighPriceIndicatorBrightColor : HighPriceIndicatorDarkColor;
		}

		public static Color GetFilledOrderNotificationColor(Color sourceColor)
		{
			// Shifts the source color's brightness by a fixed 20 to mark a filled order.
			return ColorUtilities.ChangeBrightness(sourceColor, 20);
		}

		public static Color GetPriceHighlightingBackgroundColor(Color backColor)
		{
			// Dark backgrounds (brightness 60 or less) get a white highlight and lighter ones a
			// black highlight; GetPriceHighlightingTextColor returns the opposite so the text
			// contrasts with it.
			bool highlight = ColorUtilities.GetBrightness(backColor) <= PRICE_HIGHLIGHT_THRESHOLD_BRIGHTNESS;
			return highlight ? DefaultPriceHighlightingColorLight : DefaultPriceHighlightingColorDark;
		}

		public static Color GetPriceHighlightingTextColor(Color backColor)
		{
			bool highlight = ColorUtilities.GetBrightness(backColor) <= PRICE_HIGHLIGHT_THRESHOLD_BRIGHTNESS;
			return highlight ? DefaultPriceHighlightingColorDark : DefaultPriceHighlightingColorLight;
		}
		
		public BasicColors GetFastMarketColors()
		{
			// Note the argument order: fore color first, back color second.
			return new BasicColors(
				_systemWideColorsStyle.GetValue(SystemWideColors.MonitorFastMarketForeColor),
				_systemWideColorsStyle.GetValue(SystemWideColors.MonitorFastMarketBackColor));

		}

		public BasicColors GetCellCustomColors(PriceDisplayHint? priceDisplayHint, bool isFullHeightNewHighLow)
		{
			// A missing hint yields empty colors, so the cell keeps its normal colors.
			var result = new BasicColors(Color.Empty, Color.Empty);
			if (!priceDisplayHint.HasValue)
			{
				return result;
			}

			// Fast-market colors fully replace the net-change colors; the two are never mixed.
			if (priceDisplayHint.Value.IsFastMarket)
			{
				result = GetFastMarketColors();
			}
			else
			{
				result = GetNetChangeColors(priceDisplayHint.Value.NetChangeType);
			}

			if (isFullHeightNewHighLow)
			{
				Color newHighLowBackColor = GetNewHighLowColor(priceDisplayHint.Value.TickRange);
				// A new high or low overrides only the back color and only when one applies, so
				// the fore color from the fast-market or net-change step is kept.
				result.BackColor = newHighLowBackColor.IsEmpty ? result.BackColor : newHighLowBackColor;
			}

			return result;
		}
		#endregion

		#region Overridden members
		internal override void ApplyFontSize(FontSize fontSize)
		{
			BeginEdit();
			// Batched together with the price font sizing, so one change notification covers both
			// font updates.
			base.ApplyFontSize(fontSize);
			_priceFontSizingStyle.FontSize = fontSize;
			EndEdit(true);
		}

		/// <summary>
		/// Resets this style to the default values.
		/// </summary>
		public override void Reset()
		{
			// Resetting inside one edit avoids a notification for each default restored; the
			// sub-styles are reset at the end so they join the same batch.
			BeginEdit();
			base.Reset();
			NewHiLoPercentage = DEFAULT_NEW_HI_LO_PERCENTAGE;
			RowColumnDividerColor = DefaultRowColumnDividerColor;
			OddRowBackColor = DefaultOddRowBackColor;
			EvenRowBackColor = DefaultEvenRowBackColor;
			TableBorderColor = DefaultTableBorderColor;
			CellWithDataInProgessBackColor = DefaultCellWithDataInProgessBackColor;
			CellWithUnavailableDataBackColor = DefaultCellStatusBackColor;
			CellWithUnavailableDataForeColor = DefaultCellStatusForeColor;
			CellWithNotConfiguredDataRequestBackColor = DefaultCellStatusBackColor;
			CellWithNotConfiguredDataRequestForeColor = DefaultCellStatusForeColor;
			// Goes through the setter so a cached asterisk image in a non-default color is
			// discarded as well.
			AsteriskColor = DefaultAsteriskColor;
			ModificationMarkerColor = DefaultModificationMarkerColor;
			AreStudiesColored = DefaultAreStudiesColored;
			ToShowHighLowIndication = DefaultToShowHighLowIndication;
			ToShowAverageFillPriceIndication = DefaultToShowAverageFillPriceIndication;
			IsSymbolColoringUsed = DefaultIsSymbolColoringUsed;
			IsPriceColoringUsed = DEFAULT_IS_PRICE_COLORING_USED;
			IsTradeColoringUsed = DEFAULT_IS_TRADE_COLORING_USED;
			TradeColoringMode = DEFAULT_TRADE_COLORING_MODE;
			UseSlimRowAutoHeight = DefaultUseSlimRowAutoHeight;
			ShowRowHeadersColumn = DefaultShowRowHeadersColumn;
			HighlightLastTrade = DEFAULT_HIGHLIGHT_LAST_TRADE;

			ThermometerHighColor = ThermometerStyle.DefaultThermometerHighColor;
			ThermometerLowColor = ThermometerStyle.DefaultThermometerLowColor;
			ThermometerOpenColor = ThermometerStyle.DefaultThermometerMarkColor;
			ThermometerBorderColor = ThermometerStyle.DefaultThermometerBorderColor;

			_priceFontSizingStyle.Reset();
			_systemWideColorsStyle.Reset();
			_globalTradingPreferencesStyle.Reset();
			EndEdit(true);
		}

		/// <summary>
		/// Disposes the price font sizing sub-style and the cached images.
		/// </summary>
		public override void Dispose()
		{
			// The cached images may be null if they were never requested; they are released
			// through DisposeUtility, which takes the field by reference and clears it.
			_priceFontSizingStyle.Dispose();

			// Cleaning up the cached asterisk image.
			_ = DisposeUtility.Dispose(ref _asteriskImage);

			// Cleaning up the cached "Modification Marker" image.
			_ = DisposeUtility.Dispose(ref _modificationMarkerImage);

			base.Dispose();
		}

		protected override void OnChanged()
		{
			// The separator color is derived from the divider color, so it is recomputed before
			// listeners are notified; reversing the order would let handlers read a separator that
			// lags the divider.
			updateStpLmtSeparatorColor();
			base.OnChanged();
		}
		#endregion

		#region Private methods
		private void initialize()
		{
			// The sub-styles receive this instance as their parent; they must exist before any
			// property or method touches them, since the getters, Assign, Reset and Dispose
			// dereference them without null checks.
			_priceFontSizingStyle = new PriceFontSizingStyle(this);
			_systemWideColorsStyle = new SystemWideColorsStyle(this);
			_globalTradingPreferencesStyle = new GlobalTradingPreferencesStyle(this);
			_tradingDragDropStyle = new MonitorGridTradingDragDropStyle(this);
			// Runs once at construction because the field initializer for the divider color does
			// not go through OnChanged, and StpLmtSeparatorColor would otherwise stay at its
			// default value.
			updateStpLmtSeparatorColor();
		}

		/// <summary>
		/// Creates asterisk image.
		/// </summary>
		private Image createAsteriskImage(Graphics g)
		{
			// The bitmap is sized exactly to the measured glyph, so the text fills the whole image
			// with no extra margin.
			var textSize = TextRenderer.MeasureText(ASTERISK, _asteriskFont);

			// If Graphics is specified, we must provide the image with these compatible attributes.
			Bitmap asteriskImage = g != null ? new Bitmap(textSize.Width, textSize.Height, g) : new Bitmap(textSize.Width, textSize.Height, PixelFormat.Format32bppArgb);

			using (Graphics graphics = Graphics.FromImage(asteriskImage))
			{
				TextRenderer.DrawText(graphics, ASTERISK, _asteriskFont, new Rectangle(0, 0, textSize.Width, textSize.Height), _asteriskColor);
			}

			return asteriskImage;
		}

		/// <summary>
		/// Creates "Modification Marker" image (a small triangle we display on a cell if the cell has a valid alert condition).
		/// </summary>
		private Image createModificationMarkerImage(Graphics g)
		{
			// If Graphics is specified, we must provide the image with these compatible attributes.
			Bitmap modificationMarkerImage = g != null ? new Bitmap(5, 5, g) : new Bitmap(5, 5, PixelFormat.Format32bppArgb);

			using (Graphics graphics = Graphics.FromImage(modificationMarkerImage))
			{
				using (SolidBrush fillBrush = new SolidBrush(ModificationMarkerColor))
				{
					using (Pen edgePen = new Pen(Color.Black))
					{
						// The right angle sits at the top-left corner; the two legs run 4 pixels
						// along the top and left edges.
						Point point1 = new Point(0, 0);
						Point point2 = new Point(4, 0);
						Point point3 = new Point(0, 4);
						Point[] triangle = { point1, point2, point3 };

						graphics.FillPolygon(fillBrush, triangle);
						// Only the diagonal gets a black edge, separating the marker from the cell
						// background; the two legs lie on the cell border.
						graphics.DrawLine(edgePen, point2, point3);
					}
				}
			}

			return modificationMarkerImage;
		}

		private void updateStpLmtSeparatorColor()
		{
			// A divider at or above brightness 50 is darkened by 30, a dimmer one is brightened by
			// 30, so the separator always differs from the divider it sits on. For example, a
			// divider of brightness 80 yields a separator shifted by -30, while one of brightness
			// 20 yields a shift of +30.
			int change = ColorUtilities.GetBrightness(_rowColumnDividerColor) >= SUPPRESSION_RANGE_THRESHOLD_BRIGHTNESS ? -SUPPRESION_RANGE_BRIGHTNESS_OFFSET : SUPPRESION_RANGE_BRIGHTNESS_OFFSET;
			StpLmtSeparatorColor = ColorUtilities.ChangeBrightness(_rowColumnDividerColor, change);
		}
		#endregion
	}
}
