namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Interface to represent correction on <see cref="QUAREVIA.Framework.UI.Charting.Scales.Scale">scale</see> state.
  /// </summary>
	public interface ICorrectionStrategy
  {
    /// <summary>
    /// Apply corresponding actions on the scale state. For example, set scale
    /// offset to zero if top value of the scale data bounds is less then
    /// minimal boundary of the viewport.
    /// </summary>
    /// <param name="scaleState">Scale state to apply changes on.</param>
    void ApplyScaleChanges(ScaleState scaleState);
  }
}
