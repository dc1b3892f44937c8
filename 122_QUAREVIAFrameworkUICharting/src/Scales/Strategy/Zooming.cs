namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Enumeration of zooming states.
  /// </summary>
  public enum Zooming : byte
  {
    /// <summary>
    /// Zooming mode in witch zoom can not be changed therefore the number of items displayed stays constant.
    /// </summary>
    Auto,
    /// <summary>
    /// Manual zooming causes adding or deleting of items/points etc.
    /// </summary>
    Manual,
    /// <summary>
    /// Zoomed in by hand: the name the curve control's correction strategy uses for Manual.
    /// </summary>
    In = Manual
  };

  /// <summary>
  /// Represents zooming strategy interface.
  /// </summary>
	public interface IZoomingStrategy
  {
    /// <summary>
    /// Gets zooming mode.
    /// </summary>
    Zooming Type { get; }

    /// <summary>
    /// Create zooming state to change parameters of zooming procesure.
    /// </summary>
    /// <param name="basePoint">Base scaling point.</param>
    /// <param name="secondaryPoint">Secondary scaling point.</param>
    /// <param name="barrelExtent">Barrels extent between base and secondary scaling points.</param>
    /// <returns>Created zooming state.</returns>
    object CreateZoomingState(ScalingPoint basePoint, ScalingPoint secondaryPoint, double barrelExtent);

    /// <summary>
    /// Calculate a scale transformation on the given zooming state and scaling points.
    /// </summary>
    /// <param name="cardinalPoints">Scaling cardinal points to calculate transformation on.</param>
    /// <param name="state">Current zooming state.</param>
    /// <returns>Scale transformation for the given points on the given state.</returns>
    ScaleTransform CalculateTransformation(ScalingCardinalPoints cardinalPoints, object state);

    /// <summary>
    /// Magnify using absolute magnification factor.
    /// </summary>
    /// <param name="magnification">Value to apply to the zooming state.</param>
    /// <param name="state">Zooming state to work on.</param>
    void MagnifyAbsolute(double magnification, object state);

    /// <summary>
    /// Magnify using relative magnification factor.
    /// </summary>
    /// <param name="magnification">Value to apply to the zooming state.</param>
    /// <param name="state">Zooming state to work on.</param>
    void MagnifyRelative(double magnification, object state);

    /// <summary>
    /// Sets barrels extent.
    /// </summary>
    /// <param name="extent">Value to apply to the zooming state.</param>
    /// <param name="state">Zooming state to work on.</param>
    void SetBarrelExtent(double extent, object state);
  }
}
