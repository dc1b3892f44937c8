using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
  /// <summary>
  /// Enumeration of scale coverage values.
  /// </summary>
  public enum ScaleCoverage : byte
  {
    /// <summary>
    /// Represents scales connected with each other (for example, when bars of mathplot pane must
    /// correlate with plots).
    /// </summary>
    Unified,
    /// <summary>
    /// Represents scales crossed with each other (for example, all displayed targets must be on screen
    /// all the time).
    /// </summary>
    Crossed,
  };

  /// <summary>
  /// Interface to represent strategy to find double bounds of the represented <see cref="QUAREVIA.Framework.UI.Charting.ChartPane">scale</see>.
  /// </summary>
	public interface ICoverageStrategy
  {
    /// <summary>
    /// Gets type of coverage.
    /// </summary>
    ScaleCoverage Type { get; }

    /// <summary>
    /// Calculates <see cref="DoubleBounds">double bounds</see> for some <see cref="QUAREVIA.Framework.UI.Charting.ChartPane">scale</see>
    /// of the target <see cref="QUAREVIA.Framework.UI.Charting.ChartPane">pane</see>.
    /// </summary>
    /// <param name="inputContainer">A container holding <see cref="DoubleBounds">DoubleBounds</see>.</param>
    /// <returns>Result <see cref="DoubleBounds">DoubleBounds</see>.</returns>
		DoubleBounds CalculateDoubleBounds(IDictionary<System.Guid, DoubleBounds> inputContainer);
  }
}
