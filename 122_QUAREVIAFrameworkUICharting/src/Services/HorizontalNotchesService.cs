using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Defines the <see cref="QUAREVIA.Framework.UI.Charting.Scales.Scale">scale</see> notches for the horizontal axis.
	/// </summary>
	public interface IHorizontalNotchesService : IScaleNotchesProvider
  {
		/// <summary>
		/// A major notch value for the specified index.
		/// Major notch may be either an offset value, or a masked offset value.
		/// </summary>
		/// <param name="index">Notch index.</param>
		/// <returns>The notch value for the specified index.</returns>
    double GetMajorNotch(int index);
  }

  /// <summary>
  /// A helper interface to provide notches for scaling services.
  /// </summary>
  public interface IScaleNotchesProvider
  {
    /// <summary>
    /// Gets major notches.
    /// </summary>
    IList<double> MajorNotches { get; }
    /// <summary>
    /// Gets minor notches.
    /// </summary>
    IList<double> MinorNotches { get; }
    /// <summary>
    /// Gets subminor notches.
    /// </summary>
    IList<double> SubMinorNotches { get; }

    /// <summary>
    /// Occurs, when notches collection has been changed.
    /// </summary>
    event System.EventHandler NotchesChanged;
  }
}
