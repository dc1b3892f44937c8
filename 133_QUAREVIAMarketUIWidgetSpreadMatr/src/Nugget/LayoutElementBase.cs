/*
 * Base for nugget layout elements that measure themselves lazily. Any property change made through
 * SetLayoutProperty, or a call to InvalidateLayout, sets a dirty flag. The next read of
 * LayoutRect, Width, Height or a property read through GetLayoutProperty then calls OnMeasure to
 * recompute the size at the current location. Moving an element only shifts the stored rectangle
 * and lets the subclass shift its inner rectangles through OnOffset, so no re-measure is needed.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  internal abstract class LayoutElementBase
  {
    #region Constructors
    protected LayoutElementBase(SpreadNuggetLayout parentLayout)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(parentLayout, "spreadNuggetLayout");

      ParentLayout = parentLayout;
    }
    #endregion Constructors

    #region Public properties
    /// <summary>
    /// Reading Location does not trigger a layout. Setting it moves the element by the difference:
    /// from (10,5) to (30,5) calls Offset(20,0).
    /// </summary>
    public Point Location
    {
      get { return _layoutRect.Location; }
      set { offsetToLocation(value); }
    }

    public Rectangle LayoutRect
    {
      get { UpdateLayout(); return _layoutRect; }
    }

    public int Width
    {
      get { UpdateLayout(); return _layoutRect.Width; }
    }

    public int Height
    {
      get { UpdateLayout(); return _layoutRect.Height; }
    }
    #endregion Public properties

    #region Public Methods and Properties
    /// <summary>
    /// A zero move is skipped, so OnOffset is never called with (0,0).
    /// </summary>
    public void Offset(int dx, int dy)
    {
      if(dx != 0 || dy != 0)
      {
        _layoutRect.Offset(dx, dy);
        OnOffset(dx, dy);
      }
    }

    public void DoLayout()
    {
      // Only the size comes from the measure; the location stays where earlier offsets put it, and
      // OnMeasure is given that location as its origin.
      _layoutRect.Size = OnMeasure(_layoutRect.Location);
      _isInvalidated = false;
    }

    public void InvalidateLayout()
    {
      _isInvalidated = true;
    }

    public bool UpdateLayout()
    {
      if(_isInvalidated)
      {
        DoLayout();
        return true;
      }
      return false;
    }

    public void DrawBackground(Graphics g, Brush brush)
    {
      UpdateLayout();

      g.FillRectangle(brush, _layoutRect);
    }

    /// <summary>
    /// Copies the rectangle and the dirty flag, so a copy that was still invalidated will measure
    /// itself on first use.
    /// </summary>
    public virtual void CopyFrom<T>(T other)
      where T : LayoutElementBase
    {
      QUAREVIAUtils.VerifyArgumentNotNull(other, "other");

      _layoutRect = other._layoutRect;
      _isInvalidated = other._isInvalidated;
    }
    #endregion Public Methods and Properties

    #region Protected and Internal Methods
    /// <summary>
    /// Uses object.Equals, so setting an equal value leaves the layout valid; returns whether the
    /// value changed.
    /// </summary>
    protected bool SetLayoutProperty<T>(ref T field, T newValue)
    {
      if(!Equals(field, newValue))
      {
        field = newValue;
        InvalidateLayout();
        return true;
      }
      return false;
    }

    protected T GetLayoutProperty<T>(T propertyValue)
    {
      UpdateLayout();
      return propertyValue;
    }

    protected abstract void OnOffset(int dx, int dy);

    protected abstract Size OnMeasure(Point origin);
    #endregion Protected and Internal Methods

    #region Initialization Methods
    private void offsetToLocation(Point location)
    {
      Point currentLocation = _layoutRect.Location;
      int deltaX = location.X - currentLocation.X;
      int deltaY = location.Y - currentLocation.Y;
      Offset(deltaX, deltaY);
    }
    #endregion Initialization Methods

    #region Internal fields
    public readonly SpreadNuggetLayout ParentLayout;
    #endregion Internal fields

    #region Private Fields
    private Rectangle _layoutRect = new Rectangle(0,0,0,0);
    /// <summary>
    /// Starts dirty so the first size read always measures.
    /// </summary>
    private bool _isInvalidated = true;
    #endregion Private Fields
  }
}
