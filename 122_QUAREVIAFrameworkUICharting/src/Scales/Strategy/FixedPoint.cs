namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Enumerates available fixed point strategies.
  /// </summary>
  public enum FixedPoint : byte
  {
    /// <summary>
    /// Place fixed point to the base scaling point.
    /// </summary>
    Base,
    /// <summary>
    /// Place fixed point to the center of mass of scaling points.
    /// </summary>
    Center,
    /// <summary>
    /// Place fixed point to the secondary scaling point.
    /// </summary>
    Secondary
  };

  /// <summary>
  /// Base interface for scaling fixed point strategies.
  /// </summary>
	public interface IFixedPointStrategy
  {
    /// <summary>
    /// Gets fixed point strategy type.
    /// </summary>
    FixedPoint Type { get; }
    /// <summary>
    /// Gets fixed point determined according to the fixed point strategy.
    /// </summary>
    ScalingPoint GetFixedPoint(ScalingPoint basePoint, ScalingPoint secondaryPoint);
  }
}
