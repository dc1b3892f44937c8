/*
 * Base for spread nugget views: size and hit-testing come from a layout that the style's
 * LayoutManager resolves for the current layout type. The layout is fetched lazily and cached.
 * Changing the layout type drops the cache, so the next access rebuilds it. Static helpers set the
 * layout type on a generic nugget or view, or read its style as a given type, returning false or a
 * default value when the type does not match.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  public abstract class SpreadNuggetViewBase
  {
    #region Construction and destruction

    public SpreadNuggetViewBase(SpreadNuggetStyle nuggetStyle)
      : this(nuggetStyle, SpreadNuggetLayoutType.Spread)
    {}

    public SpreadNuggetViewBase(SpreadNuggetStyle nuggetStyle, SpreadNuggetLayoutType layoutType)
    {
      nuggetStyle.VerifyArgumentNotNull("nuggetStyle");

      NuggetStyle = nuggetStyle;
      setLayoutType(layoutType);
    }

    #endregion

    #region INuggetView implementation

    public SpreadNuggetRegion GetRegion(Point point)
    {
      return Layout.GetRegion(point);
    }

    public Size Size
    {
      get { return Layout.Size; }
    }

    public string ToolTipText
    {
      get { return string.Empty; }
    }

    #endregion

    #region Properties

    public SpreadNuggetLayoutType LayoutType
    {
      get { return _layoutType; }
      set
      {
        // Setting the same type keeps the cached layout.
        if (_layoutType != value)
          setLayoutType(value);
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns false when the view is not a SpreadNuggetViewBase, including when it is null.
    /// </summary>
    public static bool SetLayoutType(INuggetView nuggetView, SpreadNuggetLayoutType layoutType)
    {
      var spreadNugetView = nuggetView as SpreadNuggetViewBase;
      if (spreadNugetView != null)
      {
        spreadNugetView.LayoutType = layoutType;
        return true;
      }
      return false;
    }

    public static bool SetLayoutType(INugget nugget, SpreadNuggetLayoutType layoutType)
    {
      if (nugget == null)
        return false;
      return SetLayoutType(nugget.View, layoutType);
    }

    protected ISpreadNuggetLayout Layout
    {
      // Resolved on first use after construction or after a layout type change.
      get { return _layout ?? (_layout = NuggetStyle.LayoutManager.GetLayout(_layoutType)); }
    }

    // The method can be used by any derived type to protect from wrong typecast for Style property.
    protected static T GetStyle<T>(INugget nugget) where T : INuggetStyle
    {
      try
      {
        // A null nugget or a style of another type both give default(T) instead of an exception.
        return nugget == null ? default(T) : (T) nugget.Style;
      }
      catch (System.InvalidCastException)
      {
        return default(T);
      }
    }

    private void setLayoutType(SpreadNuggetLayoutType layoutType)
    {
      _layoutType = layoutType;
      _layout = null;
    }

    #endregion

    #region Fields

    protected readonly SpreadNuggetStyle NuggetStyle;

    private SpreadNuggetLayoutType _layoutType;
    private ISpreadNuggetLayout _layout;

    #endregion
  }
}
