/*
 * Event data for an operation changing state, carrying the new state and an optional exception.
 * The search subclass adds the search criteria and the symbol search response.
 */
using System;

namespace QUAREVIA.SymbolSearch.Client
{
    class OperationStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly fields assigned once in the constructor, so handlers cannot change them.
        /// </summary>
        public readonly OperationState NewState;
        public readonly Exception Exception;

        public OperationStateChangedEventArgs(OperationState newState,  Exception exception)
        {
            NewState = newState;
            Exception = exception;
        }
    }

    internal sealed class SearchStateChangedEventArgs : OperationStateChangedEventArgs
    {
        public readonly QUAREVIA.Market.Client.ImsConnection.SearchCriteria SearchCriteria;
        public readonly QUAREVIA.Market.Domain.Metadata.Protocol.SymbolSearchResponse SymbolSearchResponse;
        /// <summary>
        /// The base constructor stores the state and exception, and this one stores the
        /// search-specific values.
        /// </summary>
        public SearchStateChangedEventArgs(OperationState newState,  QUAREVIA.Market.Client.ImsConnection.SearchCriteria searchCriteria,  QUAREVIA.Market.Domain.Metadata.Protocol.SymbolSearchResponse symbolSearchResponse,  Exception exception) : base(newState, exception)
        {
            SearchCriteria = searchCriteria;
            SymbolSearchResponse = symbolSearchResponse;
        }
    }
}
