namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Enumeration of scale panning states.
  /// </summary>
  public enum Panning : byte
  {
    /// <summary>
    /// Determines automatic panning when scaling data is always located within the scale.
    /// </summary>
    Auto,
    /// <summary>
    /// Determines manual panning when scaling data could stand outside the scale.
    /// </summary>
    Manual
  };

  /// <summary>
  /// Interface to apply panning to scales.
  /// </summary>
	public interface IPanningStrategy
  {
    /// <summary>
    /// Gets panning strategy type.
    /// </summary>
    Panning Type { get; }
    /// <summary>
    /// Prepares state object to be used wile applying barrels panning.
    /// </summary>
    /// <param name="fixedPoint">Fixed point to perform prepare the state object with.</param>
    /// <returns>Prepared state object to be passed to the ApplyBarrelsPanning routine.</returns>
    object CreatePanningState(ScalingPoint fixedPoint);
    /// <summary>
    /// Apply barrels panning to target scaling points.
    /// </summary>
    /// <param name="rawData">Scaling points to apply barrels panning to.</param>
    /// <param name="state">
    /// Panning state to control calculation of pixel offset to apply to machinal values
    /// of scaling points.
    /// </param>
    /// <returns>Scaling points after applying the barrels panning.</returns>
    ScalingCardinalPoints ApplyBarrelsPanning(ScalingCardinalPoints rawData, object state);
    /// <summary>
    /// Shifts scaling barrels.
    /// </summary>
    /// <param name="shift">Barrels to shift scale on.</param>
    /// <param name="state">
    /// Panning state to control calculation of pixel offset to apply to machinal values
    /// of scaling points.
    /// </param>
    void ShiftBarrels(double shift, object state);
  }
}
