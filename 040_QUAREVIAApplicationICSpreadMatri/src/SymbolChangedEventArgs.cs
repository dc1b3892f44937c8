/*
 * An immutable event payload that carries a contract's descriptions, its proposed and resolved
 * symbols, its two legs, a formula Guid and a long tooltip. Every string field is coalesced to
 * String.Empty, so consumers never see null. The short constructor leaves the resolved symbol,
 * legs and tooltip empty and the Guid as Guid.Empty.
 */
using System;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    internal sealed class SymbolChangedEventArgs
        : EventArgs
    {
        public readonly String ProposedSymbol;
        /// <summary>
        /// Empty while only the proposed symbol is known.
        /// </summary>
        public readonly String ResolvedSymbol;

        public readonly String LongDescription;
        public readonly String ShortDescription;
        public readonly String LongTooltip;
        public readonly String FirstLeg;
        public readonly String SecondLeg;
        public readonly Guid   QFormulaGuid;

        /// <summary>
        /// Descriptions and proposed symbol only, while the resolution is still pending.
        /// </summary>
        public SymbolChangedEventArgs(String longDescription, String shortDescription, String proposedSymbol)
            : this(longDescription, shortDescription, proposedSymbol, null, null, null, Guid.Empty, null)
        {
        }

        /// <summary>
        /// Each null string argument becomes String.Empty. The Guid is stored as given because it
        /// is a value type.
        /// </summary>
        public SymbolChangedEventArgs(String longDescription, String shortDescription,
            String proposedSymbol, String resolvedSymbol,
            String firstLeg, String secondLeg,
            Guid qFormulaGuid, String longTooltip)
        {
            LongDescription = longDescription ?? String.Empty;
            ShortDescription = shortDescription ?? String.Empty;
            ProposedSymbol = proposedSymbol ?? String.Empty;
            ResolvedSymbol = resolvedSymbol ?? String.Empty;
            FirstLeg = firstLeg ?? String.Empty;
            SecondLeg = secondLeg ?? String.Empty;
            QFormulaGuid = qFormulaGuid;
            LongTooltip = longTooltip ?? String.Empty;
        }
    }
}
