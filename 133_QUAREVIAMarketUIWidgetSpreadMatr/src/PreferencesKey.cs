/*
 * Lists every widget preference as an enum member. Each member carries a PreferenceValue attribute
 * that gives its value type and default. The file also adds the view-type and spread-strategy
 * enums. Members take implicit values in declaration order, so inserting or reordering keys
 * changes the numbers of all later keys.
 */
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Types.Serialization;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
  public enum PreferencesKey
  {
    [PreferenceValue( typeof( EColorTheme ), EColorTheme.ColorThemeLightTheme1 )]
    ColorTheme,
    [PreferenceValue( typeof( bool ), false )]
    ShowThermometer,
    [PreferenceValue( typeof( EFontSize ), EFontSize.FontSizeSmall )]
    FontSize,
    [PreferenceValue(typeof(EOrderSizeButtonsBehavior), EOrderSizeButtonsBehavior.IncrementDecrement)]
    OrderSizeButtonsBehavior,
    [PreferenceValue( typeof( AppearanceStyle ), AppearanceStyle.Skinned )]
    ButtonStyle,
    [PreferenceValue( typeof( decimal ), null )]
    DefaultOrderSize,
    [PreferenceValue( typeof( decimal[] ), null )]
    PredefinedOrderSizes,
    [PreferenceValue( typeof( EDataColorings ), EDataColorings.None )]
    NativeDataColoring,
    [PreferenceValue( typeof( EDataColorings ), EDataColorings.None )]
    SyntheticDataColoring,
    /// <summary>
    /// Declared with type object and a null default, so the attribute sets no concrete type for
    /// this color setting; NetChangeColors below works the same way.
    /// </summary>
    [PreferenceValue( typeof( object ), null )]
    ButtonColors,
    [PreferenceValue( typeof( object ), null )]
    NetChangeColors,
    [PreferenceValue( typeof( Orientation ), Orientation.Vertical )]
    LayoutOrientation,
    [PreferenceValue( typeof( EPriceDisplay ), EPriceDisplay.SyntheticPrices )]
    PriceDisplay,
    [PreferenceValue( typeof( EDOMType ), EDOMType.Combined )]
    DOMType,
    [PreferenceValue( typeof( bool ), false )]
    ShowLimitButtons,
    [PreferenceValue( typeof( bool ), true )]
    ShowMarketButtons,
    [PreferenceValue( typeof( bool ), false )]
    CancelOrdersByRightClick,
    /// <summary>
    /// Defaults to true; ITableStorage exposes a settable IsSwapped of its own.
    /// </summary>
    [PreferenceValue( typeof( bool ), true )]
    IsSwapped,
    /// <summary>
    /// The default is an empty byte array rather than null.
    /// </summary>
    [PreferenceValue( typeof( byte[] ), new byte[] { } )]
    Months,
    /// <summary>
    /// The default selects three of the four strategies and leaves Condors off.
    /// </summary>
    [PreferenceValue( typeof( SpreadStrategy[] ), new [] { SpreadStrategy.Outrights, SpreadStrategy.Calendars, SpreadStrategy.Butterflies} )]
    Strategies,
    [PreferenceValue( typeof( ETradedVolumeDisplaySettings ), ETradedVolumeDisplaySettings.None )]
    NativeTradedVolumeDisplay,
    [PreferenceValue( typeof( bool ), false )]
    IsTradeModeOn,
    [PreferenceValue( typeof( EDomVolumeMode ), EDomVolumeMode.None )]
    ShowDomVolumes,
    [PreferenceValue( typeof( int ), 60 )]
    InvisibilitySleepingSeconds,
    [PreferenceValue( typeof( bool ), false )]
    IsViewSleeping,
    [PreferenceValue( typeof( bool ), true )]
    ShowOpenPositionForSpreads,
    [PreferenceValue( typeof( bool ), false )]
    ShowCombinedNetPosition,
    [PreferenceValue( typeof( bool ), true )]
    IsQuareviaDialect,
    [PreferenceValue( typeof( bool ), true )]
    ShowVerticalOutrights,
    [PreferenceValue( typeof( bool ), true )]
    ShowHorizontalOutrights,
    [PreferenceValue( typeof( int ), 6 )]
    NumberOfRowsToDisplay,
    [PreferenceValue( typeof( int ), 6 )]
    NumberOfColumnsToDisplay,
    //Pyramid
    [PreferenceValue( typeof( int ), 12 )]
    PyramidBasisLength,

    [PreferenceValue( typeof( bool ), true )]
    ShowWarningOnRemove,

    [PreferenceValue( typeof( bool ), false )]
    ShowStrategyColumnsLabel,

    [PreferenceValue( typeof( bool ), false )]
    DisplayInNetChange,
    
  }

  public enum SpreadMatrixViewType
  {
    Table,
    Pyramid
  }

  /// <summary>
  /// Backed by byte with values 0 to 3; the Strategies preference holds an array of these, and
  /// IPyramidStorage filters by them.
  /// </summary>
  public enum SpreadStrategy : byte
  {
    Outrights,
    Calendars,
    Butterflies,
    Condors
  }
}
