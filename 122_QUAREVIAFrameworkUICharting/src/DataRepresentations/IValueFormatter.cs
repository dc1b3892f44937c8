namespace QUAREVIA.Framework.UI.Charting.DataRepresentations
{
	/// <summary>
	/// Allows formatting doubles to string.
	/// </summary>
	public interface IValueFormatter
	{
		/// <summary>
		/// Formats a double value to string.
		/// </summary>
		/// <param name="value">A value to be formatted.</param>
		/// <returns>Formatted string.</returns>
		string Format(double value);
	}
}
