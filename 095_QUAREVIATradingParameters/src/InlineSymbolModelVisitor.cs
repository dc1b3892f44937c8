namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// A <see cref="ISymbolModelVisitor"/> whose visits do nothing; a subclass overrides the ones it needs.
	/// </summary>
	public abstract class InlineSymbolModelVisitor : ISymbolModelVisitor
	{
		/// <inheritdoc />
		public virtual void Visit(SymbolModel symbolModel)
		{
		}

		/// <inheritdoc />
		public virtual void Visit(Spread.Model spreadModel)
		{
		}

		/// <inheritdoc />
		public virtual void Visit(Aggregation.Model aggregationModel)
		{
		}
	}
}
