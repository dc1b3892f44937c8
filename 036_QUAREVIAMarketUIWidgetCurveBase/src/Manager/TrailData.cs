/*
 * Keeps a bounded history of snapshots of one curve's values for drawing fading trails. Activate
 * binds a curve, a colour and a depth, then takes the first snapshot. Each Update copies the
 * curve's current values to the front and drops the oldest once the depth is reached. Deactivate
 * clears everything.
 */
using System.Collections.Generic;

using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.Utility;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
  public class TrailData
  {
    #region Private fields

    private CurveData _curve;
    private List<OHLL[]> _trails;
    private Color _color;

    #endregion

    #region Public Properties

    public IList<OHLL[]> Trails
    {
      get
      {
        return _trails;
      }
    }

    public bool IsActive
    {
      get
      {
        return (null != _curve);
      }
    }

    public CurveData Curve
    {
      get
      {
        return _curve;
      }
    }

    internal Color Color
    {
      get
      {
        return _color;
      }
    }

    #endregion

    #region Constructors

    public TrailData()
    {
      _color = Color.Black;
    }

    #endregion


    #region Internal Methods

    /// <summary>
    /// Fades with age by passing the trail colour a byte that falls linearly with index. Index 0
    /// gets 255, and with four snapshots index 2 gets 255*(1-0.5), cast to 127.
    /// </summary>
    internal Color GetTrailColor(int index)
    {
      if (IsActive)
      {
        return new Color((byte)(255*(1.0 - (double)index/_trails.Count)), _color);
      }
      return Color.Black;
    }

    internal void Activate(CurveData curve, Color color, int count)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(curve, "curve");
      QUAREVIAUtils.VerifyArgument( (count > 0), "Invalid Trail Count!");
      if (IsActive)
      {
        Deactivate();
      }
      _curve = curve;
      _color = color;
      _trails = new List<OHLL[]>(count);
      Update();
    }

    internal void Update()
    {
      if (null != _curve)
      {
        // Capacity was set to the depth in Activate. Removing the last, oldest entry before
        // inserting keeps Count at most that depth.
        if (_trails.Count == _trails.Capacity)
        {
          _trails.RemoveAt(_trails.Count - 1);
        }
        _trails.Insert( 0, new OHLL[_curve.Values.Count]);
        _curve.Values.CopyTo(_trails[0], 0);
      }
    }

    internal void Deactivate()
    {
      _curve = null;
      _color = Color.Black;
      if (null != _trails)
      {
        _trails.Clear();
        _trails = null;
      }
    }

    #endregion
  }
}
