using System;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
  /// <summary>
  /// Allows formatting time according to specified format pattern.
  /// </summary>
  public interface ITimeFormatter
  {
		/// <summary>
		/// Formats date or time value according to specified format pattern.
		/// </summary>
		/// <param name="formatPattern">Format pattern to format scale label in accordance to.</param>
		/// <param name="time">Value (in binary format) to compose scale label for.</param>
		/// <returns>Formatted representation of specified time according to the specified format pattern.</returns>
    string Format(string formatPattern, DateTime time);
  }
}
