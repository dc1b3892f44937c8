namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Enumeration of flipping states of the scale.
  /// </summary>
  public enum ScaleInversion : byte
  {
    /// <summary>
    /// Normal scale state.
    /// </summary>
    Normal,
    /// <summary>
    /// Inversed scale state.
    /// </summary>
    Inverse
  };

  /// <summary>
  /// Interface for representing a strategy to place data on the scale
  /// in either normal mode, either inversed.
  /// </summary>
	public interface IFlipStrategy
  {
    /// <summary>
    /// Gets type of the flipping strategy.
    /// </summary>
    ScaleInversion Type { get; }
    /// <summary>
    /// Gets unified coefficient to handle both the normal state and the inversed state
    /// of the scale controlling the scale data location.
    /// </summary>
    int InversionCoefficient { get; }
  }
}
