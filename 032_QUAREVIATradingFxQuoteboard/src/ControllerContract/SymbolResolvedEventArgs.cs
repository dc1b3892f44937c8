/*
 * Event payload that pairs a proposed symbol string with the resolution state it reached; both
 * values are public readonly fields set once in the constructor.
 */
using System;
using QUAREVIA.Trading.FxQuoteboard.Domain;

namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    public sealed class SymbolResolvedEventArgs : EventArgs
    {
        public readonly string ProposedSymbol;
        public readonly ResolutionState ResolutionState;

        public SymbolResolvedEventArgs(string proposedSymbol, ResolutionState resolutionState)
        {
            ProposedSymbol = proposedSymbol;
            ResolutionState = resolutionState;
        }
    }
}
