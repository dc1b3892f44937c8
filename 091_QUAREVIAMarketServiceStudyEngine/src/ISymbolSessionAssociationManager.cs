#region Using Directives

using System;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Provides access to the symbol session associations.
	/// </summary>
	public interface ISymbolSessionAssociationManager : IDisposable
	{
		/// <summary>
		/// Gets the instance of a symbol session association by an id.
		/// </summary>
		/// <param name="symbolSessionAssociationId">A symbol session association identifier.</param>
		/// <returns>a symbol session association or <c>null</c> if the instance with specified <paramref name="symbolSessionAssociationId"/> has not been found.</returns>
		ISymbolSessionAssociation GetById(Guid symbolSessionAssociationId);
		/// <summary>
		/// Gets a session association for a commodity with specified symbol.
		/// </summary>
		/// <param name="commoditySymbol">The commodity symbol the association of the session to which should be retrieved.</param>
		/// <returns>a session association or <c>null</c> if there's no association.</returns>
		ISymbolSessionAssociation GetByCommoditySymbol(string commoditySymbol);
	}
}
