/*
 * Keeps one layout per layout type and creates each one on first request. All of them share a
 * single SpreadNuggetLayoutState, so the price field width and the digit count apply to every
 * layout. Until InitializeLayoutMeasurings supplies the painting utilities, new layouts are
 * created unmeasured; afterwards each new layout is initialised and styled right away. Reset,
 * Update, ApplyStyle and Dispose apply to every layout created so far.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  public class SpreadNuggetLayoutManager : IDisposable
  {
    #region Public properties
    public SpreadNuggetLayoutManager(SpreadNuggetStyle nuggetStyle)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(nuggetStyle, "nuggetStyle");

      _nuggetStyle = nuggetStyle;
    }
    #endregion Public properties

    #region Internal methods 
    /// <summary>
    /// Clears only the shared price field width and keeps the digit count.
    /// </summary>
    public void Invalidate()
    {
      _layoutState.ResetPriceFieldWidth();
    }

    public ISpreadNuggetLayout GetLayout(SpreadNuggetLayoutType layoutType)
    {
      return getLayout(layoutType);
    }

    public void Reset()
    {
      _layoutState.Reset();
      foreach(var layout in _layouts.Values)
      {
        layout.Reset();
      }
    }

    public void InitializeLayoutMeasurings(PaintingUtils utils)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(utils, "utils");

      _paintingUtils = utils;
      foreach(var layout in _layouts.Values)
      {
        layout.InitializeMeasurings(_paintingUtils);
      }
    }

    /// <summary>
    /// The non-short-circuiting |= makes every layout try to update even after one has reported a
    /// change.
    /// </summary>
    public bool Update()
    {
      bool isAnyLayoutUpdated = false;
      foreach(var layout in _layouts.Values)
      {
        isAnyLayoutUpdated |= layout.TryUpdate();
      }
      return isAnyLayoutUpdated;
    }

    public void ApplyStyle()
    {
      foreach(var layout in _layouts.Values)
      {
        layout.ApplyStyleChanges();
      }
    }

    public void UpdateMinimumLayoutWidth(SpreadNuggetLayoutType layoutType, int minimumWidth)
    {
      QUAREVIAUtils.VerifyArgument(minimumWidth >= 0, "Minimum layout width should be not negative!");

      var layout = getLayout(layoutType);

      // The addition is added to the current shared width. Because the width only grows, a width
      // of 40 with an addition of 6 becomes 46, while a negative addition leaves it at 40.
      int priceFieldWidthAddition = layout.GetPreferredPriceCellWidthAddition(minimumWidth);

      _layoutState.UpdatePriceFieldWidth(_layoutState.PriceFieldWidth + priceFieldWidthAddition);
    }
    #endregion Internal methods

    #region Private methods
    private SpreadNuggetLayout getLayout(SpreadNuggetLayoutType layoutType)
    {
      SpreadNuggetLayout layout;
      if (!_layouts.TryGetValue(layoutType, out layout))
      {
        layout = new SpreadNuggetLayout(_nuggetStyle, _layoutState, layoutType);

        if (_paintingUtils != null)
        {
          layout.InitializeMeasurings(_paintingUtils);
          layout.ApplyStyleChanges();
        }

        _layouts.Add(layoutType, layout);
      }

      return layout;
    }

    #endregion Private methods

    /// <summary>
    /// Empties the dictionary after disposing the layouts, so a later GetLayout creates a fresh
    /// layout.
    /// </summary>
    public void Dispose()
    {
      foreach(var nuggetLayout in _layouts.Values)
      {
        nuggetLayout.Dispose();
      }

      _layouts.Clear();
    }

    #region Required properties
    private readonly SpreadNuggetStyle _nuggetStyle;
    private PaintingUtils _paintingUtils;
    #endregion Required properties

    #region Private fields
    private readonly Dictionary<SpreadNuggetLayoutType, SpreadNuggetLayout> _layouts
      = new Dictionary<SpreadNuggetLayoutType, SpreadNuggetLayout>();

    private readonly SpreadNuggetLayoutState _layoutState = new SpreadNuggetLayoutState();
    #endregion Private fields
  }
  
  /// <summary>
  /// Shared sizing values that only grow through their Update methods: with 5 digits, an update to
  /// 3 keeps 5 and an update to 7 gives 7. The Reset methods restore 5 digits and a width of 0.
  /// </summary>
  public class SpreadNuggetLayoutState
  {
    #region Public properties
    public int NumberOfPriceDigits
    {
      get { return _numberOfPriceDigits; }
    }

    public int PriceFieldWidth
    {
      get { return _priceFieldWidth; }
    }
    #endregion Public properties

    #region Public methods
    public void Reset()
    {
      ResetNumberOfPriceDigits();
      ResetPriceFieldWidth();
    }
    public void ResetNumberOfPriceDigits()
    {
      _numberOfPriceDigits = DEFAULT_NUMBER_OF_PRICE_DIGITS;
    }
    public void UpdateNumberOfPriceDigits(int numberOfPriceDigits)
    {
      _numberOfPriceDigits = Math.Max(_numberOfPriceDigits, numberOfPriceDigits);
    }

    public void ResetPriceFieldWidth()
    {
      _priceFieldWidth = 0;
    }
    public void UpdatePriceFieldWidth(int priceFieldWidth)
    {
      _priceFieldWidth = Math.Max(_priceFieldWidth, priceFieldWidth);
    }
    #endregion Public properties

    int _numberOfPriceDigits = DEFAULT_NUMBER_OF_PRICE_DIGITS;
    int _priceFieldWidth = 0;

    public const int DEFAULT_NUMBER_OF_PRICE_DIGITS = 5;
  }
}
