/*
 * Formats, parses and steps values per grid column, so each leg column can use its own format.
 */
namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal interface IColumnNumericFormatter<T>
	{
		string Format(int colIndex, T value);
		bool TryParse(int colIndex, string valueString, out T value);
		T Increment(int colIndex, T value, int increment);
	}
}
