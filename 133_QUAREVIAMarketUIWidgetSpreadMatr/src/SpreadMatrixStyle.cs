/*
 * Holds the colors, fonts and frame widths the spread matrix is drawn with, and notifies listeners
 * through the Changed event when they change. Setters built on trySetValue store a new value and
 * fire Changed only when it differs from the current one. ApplyColorTheme rewrites a group of
 * colors by writing the fields directly and then fires a single notification. The drawing objects
 * built from this style are created on first read of DrawingObjects and released by Dispose.
 * GetStrategyName and GetFocusColor map enum values to a display string and a focus color.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    public class SpreadMatrixStyle : IDisposable
    {
        /// <summary>
        /// Display strings returned by GetStrategyName, one for each SpreadStrategy case it
        /// handles.
        /// </summary>
        private const string SPREAD_STRATEGY_OUTRIGHTS = "Outrights";
        private const string SPREAD_STRATEGY_CONDORS = "Condors";
        private const string SPREAD_STRATEGY_CALENDARS = "Calendars";
        private const string SPREAD_STRATEGY_BUTTERFLIES = "Butterflies";

        /// <summary>
        /// Shared defaults. ApplyColorTheme puts these back for the light theme, and the dark
        /// themes swap the two focus colors between spread and outright cells.
        /// </summary>
        public static readonly Color DefaultOutrightFrameColor = Color.FromArgb(0x3C, 0x3C, 0x3C);
        public static readonly Color DefaultSpreadFocusColor = Color.FromArgb(0, 0, 0);
        public static readonly Color DefaultOutrightFocusColor = Color.FromArgb(255, 255, 255);

        /// <summary>
        /// A single EventArgs instance is reused for every Changed notification instead of
        /// allocating one per fire.
        /// </summary>
        private readonly EventArgs _styleChangedEventArgs = new EventArgs();
        /// <summary>
        /// Backing event for Changed. Every notification in this class goes through its FireEvent,
        /// from trySetValue or from ApplyColorTheme.
        /// </summary>
        private readonly SuspendableEvent<EventArgs> _changedEvent = new SuspendableEvent<EventArgs>();

        /// <summary>
        /// The initial values of the fields that ApplyColorTheme rewrites match its
        /// ColorThemeLightTheme1 values (90,90,90 is 0x5A), so a newly built style already looks
        /// like that theme before any theme is applied.
        /// </summary>
        private Color _gridLineColor = Color.FromArgb(90, 90, 90);
        private int _gridBorderWidth = 1;
        private int _selectionFrameWidthWithFocus = 2;
        private int _selectionFrameWidthWithoutFocus = 2;
        private int _selectionFrameForDependentIndeciesWidth = 1;
        /// <summary>
        /// These two fields are readonly and have getter-only properties, so the focus frame stays
        /// 1 and the outright frame border stays 2 for the life of the style.
        /// </summary>
        private readonly int _focusedFrameWidth = 1;
        private readonly int _outrightFrameBorderWidth = 2;
        private Color _backgroundColor = Color.FromArgb(0xBD, 0xBD, 0xBD);
        private Color _spreadFocusColor = DefaultSpreadFocusColor;
        private Color _outrightFocusColor = DefaultOutrightFocusColor;
        private FontData _headerFontData = new FontData("Arial", 10, FontStyle.Bold, GraphicsUnit.Pixel);
        private Color _headerTextColor = Color.FromArgb(0x66, 0x66, 0x66);
        private Color _contractSuffixColor = Color.FromArgb(0x33, 0x33, 0x33);
        private Color _selectionColorWithFocus = Color.FromArgb(82, 108, 139);
        private Color _selectionColorWithoutFocus = Color.FromArgb(0, 0, 0);
        private int _highlightingFrameBorderWidth = 1;
        private int _hightlightingRootFrameBorderWidth = 2;
        private Color _highlightingColor = Color.FromArgb(0xFF, 113, 0);
        private Color _buttonHightlightedColor = Color.FromArgb(82, 108, 139);
        private FontData _tradingToolBarFontData = new FontData("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        private Color _tradingToolBarTextColor = Color.FromArgb(51, 51, 51);
        private FontData _strategyColumnLabelFont = new FontData("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        private Color _strategyColumnLabelTextColor = Color.FromArgb(51, 51, 51);
        private Color _orderSizeLinkNormalColor = Color.FromArgb(57, 57, 57);
        private Color _orderSizeLinkHoveredColor = Color.FromArgb(0, 56, 159);
        private Color _orderSizeLinkPressedColor = Color.FromArgb(0, 33, 104);
        private Color _tradingToolBarBackgroundColor = Color.FromArgb(145, 145, 145);
        private Color _intersectionElementTextColor = Color.FromArgb(0x3C, 0x3C, 60);
        private Color _outrightFrameColor = DefaultOutrightFrameColor;
        /// <summary>
        /// Defaults to false, so table headers stay hidden until this is set.
        /// </summary>
        private bool _areTableHeadersVisible;
        private SpreadMatrixDrawingObjects _drawingObjects;

        /// <summary>
        /// Add and remove forward to the wrapped event, so handlers are called when
        /// _changedEvent.FireEvent runs.
        /// </summary>
        public event EventHandler<System.EventArgs> Changed
        {
            add
            {
                _changedEvent.Event += value;
            }
            remove
            {
                _changedEvent.Event -= value;
            }
        }

        public int GridBorderWidth
        {
            get
            {
                return _gridBorderWidth;
            }
            set
            {
                // Example: assigning 1 while the width is already 1 stores nothing and fires
                // nothing; assigning 2 stores it and fires Changed once.
                this.trySetValue( ref value, ref _gridBorderWidth );
            }
        }

        public int HighlightingFrameBorderWidth
        {
            get
            {
                return _highlightingFrameBorderWidth;
            }
            set
            {
                this.trySetValue( ref value, ref _highlightingFrameBorderWidth );
            }
        }

        public int HighlightingRootFrameBorderWidth
        {
            get
            {
                return _hightlightingRootFrameBorderWidth;
            }
            set
            {
                this.trySetValue( ref value, ref _hightlightingRootFrameBorderWidth );
            }
        }

        public int SelectionFrameBorderWidthWithFocus
        {
            get
            {
                return _selectionFrameWidthWithFocus;
            }
            set
            {
                this.trySetValue( ref value, ref _selectionFrameWidthWithFocus );
            }
        }

        public int SelectionFrameBorderWidthWithoutFocus
        {
            get
            {
                return _selectionFrameWidthWithoutFocus;
            }
            set
            {
                this.trySetValue( ref value, ref _selectionFrameWidthWithoutFocus );
            }
        }

        public int SelectionFrameForDependentIndicesWidth
        {
            get
            {
                return _selectionFrameForDependentIndeciesWidth;
            }
            set
            {
                this.trySetValue( ref value, ref _selectionFrameForDependentIndeciesWidth );
            }
        }

        /// <summary>
        /// No setter exists, so the value is fixed at the field's initial 1.
        /// </summary>
        public int FocusingFrameWidth
        {
            get
            {
                return _focusedFrameWidth;
            }
        }

        public int OutrightFrameBorderWidth
        {
            get
            {
                return _outrightFrameBorderWidth;
            }
        }

        [System.ComponentModel.Category( "Appearance" )]
        [System.ComponentModel.Description( "The color to draw grid lines" )]
        [Style]
        public Color GridLineColor
        {
            get
            {
                return _gridLineColor;
            }
            set
            {
                _gridLineColor = value;
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color to fill background")]
        [Style]
        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            // ApplyColorTheme overwrites this field with the theme's value, so a custom background
            // lasts only until the next theme is applied.
            set
            {
                this.trySetValue( ref value, ref _backgroundColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of dotted line, that highlights focused cell populated with outright.")]
        [Style]
        public Color OutrightFocusColor
        {
            get
            {
                return _outrightFocusColor;
            }
            set
            {
                this.trySetValue( ref value, ref _outrightFocusColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of dotted line, that highlights focused cell populated with spread.")]
        [Style]
        public Color SpreadFocusColor
        {
            get
            {
                return _spreadFocusColor;
            }
            set
            {
                this.trySetValue( ref value, ref _spreadFocusColor );
            }
        }

        /// <summary>
        /// trySetValue compares with object.Equals, so an equal but separate FontData counts as
        /// unchanged only if FontData's Equals says so.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The font of header text")]
        [Style]
        public FontData HeaderFontData
        {
            get
            {
                return _headerFontData;
            }
            set
            {
                this.trySetValue( ref value, ref _headerFontData );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of header text font")]
        [Style]
        public Color HeaderTextColor
        {
            get
            {
                return _headerTextColor;
            }
            set
            {
                this.trySetValue( ref value, ref _headerTextColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of the illuminated header text")]
        [Style]
        public Color ContractSuffixColor
        {
            get
            {
                return _contractSuffixColor;
            }
            set
            {
                this.trySetValue( ref value, ref _contractSuffixColor );
            }
        }

        /// <summary>
        /// ApplyColorTheme leaves this color alone, while it does set SelectionColorWithoutFocus
        /// for each theme. Widths, fonts, header text, highlighting, button, toolbar and order-size
        /// link colors are also left unchanged by themes.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of the selection frame for cell, when control have input focus")]
        [Style]
        public Color SelectionColorWithFocus
        {
            get
            {
                return _selectionColorWithFocus;
            }
            set
            {
                this.trySetValue( ref value, ref _selectionColorWithFocus );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of the selection frame for cell, when control does not have input focus")]
        [Style]
        public Color SelectionColorWithoutFocus
        {
            get
            {
                return _selectionColorWithoutFocus;
            }
            set
            {
                this.trySetValue( ref value, ref _selectionColorWithoutFocus );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of the highlighting frame for cell")]
        [Style]
        public Color HighlightingColor
        {
            get
            {
                return _highlightingColor;
            }
            set
            {
                this.trySetValue( ref value, ref _highlightingColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of the trading button highlighting")]
        [Style]
        public Color ButtonHightLightedColor
        {
            get
            {
                return _buttonHightlightedColor;
            }
            set
            {
                this.trySetValue( ref value, ref _buttonHightlightedColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The font of trading tool bar text")]
        [Style]
        public FontData TradingToolBarFontData
        {
            get
            {
                return _tradingToolBarFontData;
            }
            set
            {
                this.trySetValue( ref value, ref _tradingToolBarFontData );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of Trading Tool Bar text")]
        [Style]
        public Color TradingToolBarTextColor
        {
            get
            {
                return _tradingToolBarTextColor;
            }
            set
            {
                this.trySetValue( ref value, ref _tradingToolBarTextColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The font of Strategy column label text")]
        [Style]
        public FontData StrategyColumnLabelFontData
        {
            get
            {
                return _strategyColumnLabelFont;
            }
            set
            {
                this.trySetValue( ref value, ref _strategyColumnLabelFont );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of Strategy column label text")]
        [Style]
        public Color StrategyColumnLabelTextColor
        {
            get
            {
                return _strategyColumnLabelTextColor;
            }
            set
            {
                this.trySetValue( ref value, ref _strategyColumnLabelTextColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of Order Size link in normal state.")]
        [Style]
        public Color OrderSizeLinkNormalColor
        {
            get
            {
                return _orderSizeLinkNormalColor;
            }
            set
            {
                this.trySetValue( ref value, ref _orderSizeLinkNormalColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of Order Size link in hovered state.")]
        [Style]
        public Color OrderSizeLinkHoveredColor
        {
            get
            {
                return _orderSizeLinkHoveredColor;
            }
            set
            {
                this.trySetValue( ref value, ref _orderSizeLinkHoveredColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of Order Size link in pressed state.")]
        [Style]
        public Color OrderSizeLinkPressedColor
        {
            get
            {
                return _orderSizeLinkPressedColor;
            }
            set
            {
                this.trySetValue( ref value, ref _orderSizeLinkPressedColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The background color of Trading Tool Bar")]
        [Style]
        public Color TradingToolBarBackgroundColor
        {
            get
            {
                return _tradingToolBarBackgroundColor;
            }
            set
            {
                this.trySetValue( ref value, ref _tradingToolBarBackgroundColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The color of text shown inside of intersection element.")]
        [Style]
        public Color IntersectionElementTextColor
        {
            get
            {
                return _intersectionElementTextColor;
            }
            set
            {
                this.trySetValue( ref value, ref _intersectionElementTextColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Color of outright frame.")]
        [Style]
        public Color OutrightFrameColor
        {
            get
            {
                return _outrightFrameColor;
            }
            set
            {
                this.trySetValue( ref value, ref _outrightFrameColor );
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Value indicating whether headers of SpreadMatrix table are visible.")]
        [Style]
        public bool AreTableHeadersVisible
        {
            get
            {
                return _areTableHeadersVisible;
            }
            set
            {
                // The bool is boxed for the object.Equals check in trySetValue, which still
                // compares by value.
                this.trySetValue( ref value, ref _areTableHeadersVisible );
            }
        }

        /// <summary>
        /// Built lazily on the first read, with this style passed in. Later reads return the same
        /// instance for as long as the field is not null.
        /// </summary>
        internal SpreadMatrixDrawingObjects DrawingObjects
        {
            get
            {
                if( _drawingObjects == null )
                {
                    _drawingObjects = new SpreadMatrixDrawingObjects( this );
                }

                return _drawingObjects;
            }
        }

        /// <summary>
        /// Any SpreadStrategy value that has no case here returns string.Empty instead of throwing.
        /// </summary>
        public string GetStrategyName(SpreadStrategy strategy)
        {
            switch (strategy)
            {
                case SpreadStrategy.Butterflies:
                    return SPREAD_STRATEGY_BUTTERFLIES;
                case SpreadStrategy.Calendars:
                    return SPREAD_STRATEGY_CALENDARS;
                case SpreadStrategy.Condors:
                    return SPREAD_STRATEGY_CONDORS;
                case SpreadStrategy.Outrights:
                    return SPREAD_STRATEGY_OUTRIGHTS;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Picks the color of the dotted focus line by entity type. Outright cells get
        /// OutrightFocusColor, spread cells get SpreadFocusColor, and any other type gets
        /// Color.Empty.
        /// </summary>
        internal Color GetFocusColor( QUAREVIA.Market.Model.SpreadMatrixContract.TradingEntityType tradingEntityType )
        {
            switch( tradingEntityType )
            {
                case QUAREVIA.Market.Model.SpreadMatrixContract.TradingEntityType.Outright:
                    return OutrightFocusColor;
                case QUAREVIA.Market.Model.SpreadMatrixContract.TradingEntityType.Spread:
                    return SpreadFocusColor;
                default:
                    return Color.Empty;
            }
        }

        /// <summary>
        /// Fields are written directly rather than through the properties, so the whole batch
        /// produces one Changed at the end instead of one per color. Example: ColorThemeBlackTheme2
        /// sets the background to 0x333333 and text colors to white, and then fires once.
        /// </summary>
        internal void ApplyColorTheme(EColorTheme theme)
        {
            if (theme == EColorTheme.ColorThemeLightTheme1)
            {
                this._backgroundColor = Color.FromArgb(0xBD, 0xBD, 0xBD);
                this._contractSuffixColor = Color.FromArgb(0x33, 0x33, 0x33);
                this._gridLineColor = Color.FromArgb(0x5A, 0x5A, 0x5A);
                this._spreadFocusColor = SpreadMatrixStyle.DefaultSpreadFocusColor;
                this._outrightFocusColor = SpreadMatrixStyle.DefaultOutrightFocusColor;
                this._selectionColorWithoutFocus = Color.FromArgb(0, 0, 0);
                this._strategyColumnLabelTextColor = Color.FromArgb(0x33, 0x33, 0x33);
                this._intersectionElementTextColor = Color.FromArgb(0x3C, 0x3C, 0x3C);
                this._outrightFrameColor = SpreadMatrixStyle.DefaultOutrightFrameColor;
            }
            else if (theme == EColorTheme.ColorThemeBlackTheme1 || theme == EColorTheme.ColorThemeBlackTheme2)
            {
                // The two dark themes differ only in background: black for ColorThemeBlackTheme1
                // and 0x333333 for ColorThemeBlackTheme2. Every value after this choice is shared
                // by both.
                if (theme == EColorTheme.ColorThemeBlackTheme1)
                {
                    this._backgroundColor = Color.FromArgb(0, 0, 0);
                }
                else
                {
                    this._backgroundColor = Color.FromArgb(0x33, 0x33, 0x33);
                }

                this._contractSuffixColor = Color.FromArgb(0xFF, 0xFF, 0xFF);
                this._gridLineColor = Color.FromArgb(0xAA, 0xAA, 0xAA);
                // The focus defaults are swapped here. The spread focus line becomes white and the
                // outright focus line becomes black, the reverse of the light theme.
                this._spreadFocusColor = SpreadMatrixStyle.DefaultOutrightFocusColor;
                this._outrightFocusColor = SpreadMatrixStyle.DefaultSpreadFocusColor;
                this._selectionColorWithoutFocus = Color.FromArgb(0xFF, 0xFF, 0xFF);
                this._strategyColumnLabelTextColor = Color.FromArgb(0xFF, 0xFF, 0xFF);
                this._intersectionElementTextColor = Color.FromArgb(0xFF, 0xFF, 0xFF);
                this._outrightFrameColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            }
            else
            {
                // Any other theme is reported as an error and the light theme is applied instead.
                // The recursive call fires Changed itself, and the return skips the fire below, so
                // listeners get exactly one notification.
                ErrorHandlingUtils.HandleError(this, "Unable to apply theme: {0}", theme);
                this.ApplyColorTheme(EColorTheme.ColorThemeLightTheme1);
                return;
            }
            _changedEvent.FireEvent(_styleChangedEventArgs);
        }

        public void Dispose()
        {
            // The field is passed by reference, which lets the helper replace it. DrawingObjects
            // builds a new instance on its next read only if the field is null afterwards.
            SpreadNuggetPaint.DisposeObject( ref _drawingObjects );
        }

        /// <summary>
        /// Compare-and-store shared by the setters. object.Equals handles null on either side and
        /// compares boxed value types such as Color and int by value. oldValue is the backing field
        /// being updated; newValue is only read.
        /// </summary>
        private void trySetValue<T>( ref T newValue, ref T oldValue )
        {
            if( !object.Equals( oldValue, newValue ) )
            {
                oldValue = newValue;
                _changedEvent.FireEvent( _styleChangedEventArgs );
            }
        }
    }
}
