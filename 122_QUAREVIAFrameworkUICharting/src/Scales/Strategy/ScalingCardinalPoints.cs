namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Set of scaling points used by scaling strategies.
  /// </summary>
  public struct ScalingCardinalPoints
  {
    /// <summary>
    /// Base scaling point.
    /// </summary>
    public ScalingPoint Base;
    /// <summary>
    /// Secondary scaling point.
    /// </summary>
    public ScalingPoint Secondary;
    /// <summary>
    /// Fixed scaling point.
    /// </summary>
    public ScalingPoint Fixed;
  }
}
