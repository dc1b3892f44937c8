/*
 * How a row cell appears for a leg: normal, disabled or hidden.
 */
namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal enum ParameterStateModifier
	{
		No,
		Disabled,
		Invisible
	}
}
