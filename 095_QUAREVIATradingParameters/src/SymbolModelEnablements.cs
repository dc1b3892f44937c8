namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// Base of the model enablements; a change of an enablement raises
	/// <see cref="ChangeableObject.PropertyChanged"/>.
	/// </summary>
	public abstract class SymbolModelEnablements : ChangeableObject, ISymbolModelEnablements
	{
	}
}
