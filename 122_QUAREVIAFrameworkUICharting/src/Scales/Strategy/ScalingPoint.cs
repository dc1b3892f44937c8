namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Scaling point.
  /// </summary>
  public struct ScalingPoint
  {
    /// <summary>
    /// Position along the scale in pixels.
    /// </summary>
    public double Points;
    /// <summary>
    /// Position along the scale in virtual points.
    /// </summary>
    public double Barrels;
  }
}
