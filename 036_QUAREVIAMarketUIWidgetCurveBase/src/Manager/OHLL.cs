/*
 * Holds one price point of a curve as open, high, low and last, where any component may carry a
 * marker meaning no value. Min, Max, IsValid, IsValidBar and equality all decide validity through
 * isValid. Invalid components are therefore skipped in range calculations and compare equal to
 * each other.
 */
using System;
using System.Linq;



namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
  public struct OHLL
  {
    #region Constants

    /// <summary>
    /// Value marking an invalid price point.
    /// </summary>
    private const double INVALID_VALUE = int.MinValue;
    /// <summary>
    /// Every component holds the marker, so IsValid and IsValidBar are both false.
    /// </summary>
    public static readonly OHLL DEFAULT = new OHLL(INVALID_VALUE);

    #endregion

    #region Properties

    public readonly double Open;
    public readonly double High;
    public readonly double Low;
    public readonly double Last;

    public OHLL(double open, double high, double low, double last)
    {
      Open = open;
      High = high;
      Low = low;
      Last = last;
    }

    /// <summary>
    /// Builds a point with only a last price, so IsValid can be true while IsValidBar is false.
    /// </summary>
    public OHLL( double last)
      :this(INVALID_VALUE, INVALID_VALUE, INVALID_VALUE, last)
    {}

    /// <summary>
    /// Min and Max throw InvalidOperationException when no component is valid, as for DEFAULT,
    /// because Enumerable.Min and Max do so on an empty sequence.
    /// </summary>
    public double Min
    {
      get
      {
        return new double[] { Open, High, Low, Last }.Where(isValid).Min();
      }
    }

    public double Max
    {
      get
      {
        return new double[] { Open, High, Low, Last }.Where(isValid).Max();
      }
    }

    public bool IsValid
    {
      get
      {
        return isValid(Last);
      }
    }

    public bool IsValidBar
    {
      get
      {
        return new double[] { Open, High, Low, Last }.All(isValid);
      }
    }

    #endregion

    #region Methods

    public override bool Equals(object obj)
    {
      if (obj is OHLL)
      {
        OHLL ohll = (OHLL)obj;
        return (this == ohll);
      }
      return false;
    }

    public override int GetHashCode()
    {
      return Last.GetHashCode() ^ Open.GetHashCode() ^ High.GetHashCode() ^ Low.GetHashCode();
    }

    public static bool operator ==(OHLL lhs, OHLL rhs)
    {
      return doublesEqual(lhs.Last, rhs.Last) && doublesEqual(lhs.Open, rhs.Open) &&
             doublesEqual(lhs.High, rhs.High) && doublesEqual(lhs.Low, rhs.Low);
    }

    public static bool operator !=(OHLL lhs, OHLL rhs)
    {
      return !(lhs == rhs);
    }

    /// <summary>
    /// A value counts only if it is not NaN and its magnitude is below 2147483648. The marker
    /// itself, infinities and anything larger are therefore invalid.
    /// </summary>
    private static bool isValid(double value)
    {
      return !double.IsNaN(value) && (Math.Abs(value) < Math.Abs(INVALID_VALUE));
    }

    /// <summary>
    /// Two invalid values are equal whatever they hold, for example NaN and the marker. An invalid
    /// value never equals a valid one.
    /// </summary>
    private static bool doublesEqual(double lhs, double rhs)
    {
      return (!isValid(lhs) && !isValid(rhs)) || (isValid(lhs) && isValid(rhs) && QUAREVIA.Framework.Core.Utility.DoubleUtility.Compare(lhs, rhs) == 0);
    }

    #endregion
  }
}
