namespace QUAREVIA.Framework.UI.Rendering
{
    /// <summary>
    /// Keys for chart colours, fonts and spacing that can be configured; names ending in Color are
    /// colours, and FontName, FontSize and FontStyle entries describe fonts.
    /// </summary>
    public enum RenderProperty
    {
        BorderDark,
        BorderLight,
        CursorValueTextColor,
        GridColor,
        ChartBackground,
        ThumbnailHighlight,
        ThumbnailShadow,
        ThumbnailSelectedBkg,
        ThumbnailUnselectedBkg,
        ThumbnailHeaderColor,
        ThumbnailSelectedHeaderColor,
        ThumbnailDisclosureBackground,
        ThumbnailDisclosureArrowBackground,
        ThumbnailDisclosureArrowColor,
        ThumbnailContainerBackground,
        ThumbnailsContainerAddThumbnailColor,
        ThumbnailSymbolFontColor,
        ThumbnailCloseButtonColor,
        ThumbnailCloseButtonHoverColor,
        ThumbnailsContainerScrollArrow,
        ThumbnailsContainerScrollArrowHover,
        ThumbnailsContainerScrollArrowPressed,
        ThumbnailsContainerScrollArrowDisabled,
        ThumbnailsContainerHeaderBackground,
        ThumbnailsContainerHeaderHighlite,
        ThumbnailsContainerHeaderFont,
        /// <summary>
        /// A font size in points, like the other FontSize entries.
        /// </summary>
        ThumbnailsContainerHeaderFontSize,
        TimelineBackgroundColor,
        TimelineAxisColor,
        TimelineNotchColor,
        TimelineLabelColor,
        TimelineChartBackgroundColor,
        TimelineStudyColor,
        TimelineBorderDarkColor,
        TimelineBorderLightColor,
        TimelineViewportControlBackgroundColor,
        TimelineViewportControlDarkColor,
        TimelineViewportControlLightColor,
        BestBidAskBackgroundColor,
        BestAskPriceColor,
        BestBidPriceColor,
        BestBidAskLabelFontName, // standard/system font name
        BestBidAskLabelFontSize, //12 size in points of GDI+ Font
        /// <summary>
        /// Style values are flags that can be combined, so 3 means Bold plus Italic.
        /// </summary>
        BestBidAskLabelFontStyle, // Regular (0, bit 0), Bold (1, bit 0), Italic (2, bit 1), Underline (4, bit 2), and Strikeout(8, bit 3)
        BestAskLabelColor,
        BestBidLabelColor,
        BestBidAskPriceDownArrowColor, //unicode arrow symbol, &#9660
        BestBidAskPriceUpArrowColor, //Unicode arrow symbol, &#9650
        ScrollElementBackgroundNormal,
        ScrollElementBackgroundHovered,
        ScrollElementBackgroundPressed,
        ScrollElementBackgroundDisabled,
        ScrollElementArrowNormal,
        ScrollElementArrowHovered,
        ScrollElementArrowPressed,
        ScrollElementArrowDisabled,
        ScrollElementNormalShadow,
        ScrollElementDisabledShadow, // Color of the shadow in disabled state
        VerticalScaleFontName,
        VerticalScaleFontSize,
        VerticalScaleFontStyle,
        VerticalScaleFontColor,
        HorizontalScaleFontName,
        HorizontalScaleFontSize,
        HorizontalScaleFontStyle,
        HorizontalScaleFontColor,
        HorizontalScaleSelectedFontColor,
        HorizontalScaleErrorFontColor,
        HorizontalScaleBorderColor,
        HorizontalScaleSelectedBackgroundColor,
        HorizontalScaleLightBackgroundColor,
        HorizontalScaleDarkBackgroundColor,
        HorizontalScaleErrorBackgroundColor,
        BalloonCaptionColor,
        BalloonTextColor, 
        BalloonBackgroundColor,
        BalloonFontSize,
        BalloonFontName,
        BalloonFontStyle,
        /// <summary>
        /// The Balloon margin entries give the spacing between the balloon border and its text.
        /// </summary>
        BalloonTopMargin,
        BalloonBottomMargin,
        BalloonLeftMargin,
        BalloonRightMargin,
        BalloonCaptionSpacing,
        BalloonBorderColor,
        /// <summary>
        /// If tab stops equal empty array, then it mean stops by each mm
        /// </summary>
        BalloonTabStops,
        BarHighlightColor,
        ActiveSymbolFontColor,
        PricescaleMajorNotchColor,
        PricescaleMinorNotchColor,
        BarHighlightBackgroundColor,
        PriceScaleColor,
        PriceScaleBackgroundColor,
        /// <summary>
        /// Stored by position, so adding a new member anywhere but the end shifts the values of
        /// every later member.
        /// </summary>
        StudyLevel,
        TimeSalesPriceTextColor,
        TimeSalesVolumeTextColor,
        TimeSalesAlternatePriceTextColor,
        TimeSalesAlternateVolumeTextColor,
        SessionBarMondayColor,
        SessionBarTuesdayColor,
        SessionBarWednesdayColor,
        SessionBarThursdayColor,
        SessionBarFridayColor,
        VerticalCursorSelectedTimeColor,
        VerticalCursorLineShadowColor,
        VerticalCursorStudyTargetColor,
        HorizontalCursorLineColor,
        HorizontalCursorValueColor,
        VerticalCursorLineColor,
        VerticalCursorValueColor,
        SelectedCursorLineColor,
        SelectedCursorValueColor,
        CurveSliderBackgroundColor,
        CurveSliderDisclosureColor,
        CurveSliderDisclosureHandleBackgroundColor,
        CurveSliderDisclosureHandleColor,
        ToggleButtonFontColor,
        ToggleButtonFontName,
        ToggleButtonFontSize,
        ToggleButtonFontStyle,
        ToggleButtonFaceColor,
        ToggleButtonToggleColor,
        ToggleButtonBorderColor
    }
}
