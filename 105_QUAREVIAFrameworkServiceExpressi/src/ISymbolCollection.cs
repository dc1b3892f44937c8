namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface to view contents of a symbol collection.
    /// </summary>
    public interface ISymbolCollection
    {
        /// <summary>
        /// Gets the type of this symbol collection.
        /// </summary>
        SymbolCollectionType SymbolCollectionType { get; }

        /// <summary>
        /// Gets a <see cref="IList{T}"/> of symbols representing this collection.
        /// The returned IList is a newly created collection 
        /// containing a shallow copy of the symbol collection.
        /// This allows consumers to enumerate the collection on 
        /// different threads.
        /// </summary>
        IList<string> Symbols { get; }
    }
}
