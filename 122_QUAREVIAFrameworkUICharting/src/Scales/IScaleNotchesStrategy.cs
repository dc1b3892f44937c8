using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
  /// <summary>
  /// Defines an interface to determine notches for the given scale.
  /// </summary>
  public interface IScaleNotchesStrategy
  {
    /// <summary>
    /// Detrmines notches for the given scale.
    /// </summary>
    /// <param name="scale">A scale to determine its notches.</param>
    /// <param name="majorNotches">Collection of major notches.</param>
    /// <param name="minorNotches">Collection of minor notches.</param>
		/// <param name="subminorNotches">Collection of subminor notches.</param>
		/// <param name="lowerScaleBound">Lower bound of the scale <see cref="Scale"/> viewport.</param>
		/// <param name="upperScaleBound">Upper bound of the scale <see cref="Scale"/> viewport.</param>
    void DetermineNotches(
			double lowerScaleBound, double upperScaleBound, Scale scale,
			IList<double> majorNotches, IList<double> minorNotches, IList<double> subminorNotches);
  }
}
