/*
 * Carries everything the symbol cell of a row needs: the symbol strings, resolution state,
 * descriptions, net change and spread text, colours and font style. All values are fixed at
 * construction. Only IsNewData can change afterwards, and only from inside this assembly, so a
 * consumer can clear it once it has drawn the data. ToString gives the proposed symbol, not the
 * full or display symbol.
 */
using System.Drawing;

namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    public sealed class SymbolData
    {
        #region Construction

        public SymbolData(string fullSymbol, string displaySymbol, string proposedSymbol, 
            Domain.ResolutionState resolutionState, 
            string description, string longDescription, string netChange, 
            string spread, Color foreColor, Color netChangeForeColor, Color backColor, FontStyle fontStyle)
        {
            FullSymbol = fullSymbol;
            DisplaySymbol = displaySymbol;
            // Stored only for ToString; no property exposes it.
            _proposedSymbol = proposedSymbol;
            ResolutionState = resolutionState;
            Description = description;
            LongDescription = longDescription;
            NetChange = netChange;
            Spread = spread;
            ForeColor = foreColor;
            NetChangeForeColor = netChangeForeColor;
            BackColor = backColor;
            FontStyle = fontStyle;

            // Every instance starts flagged as new, unlike BuySellData, which takes the flag as a
            // parameter.
            IsNewData = true;
        }
        
        #endregion
        
        #region Object
        
        /// <summary>
        /// Controls that show an item through ToString therefore display the proposed symbol passed
        /// to the constructor, which can differ from DisplaySymbol or FullSymbol.
        /// </summary>
        public override string ToString()
        {
            return _proposedSymbol;
        }
        
        #endregion
        
        public string FullSymbol { get; private set; }
        
        /// <remarks>
        /// Returns shortest symbol representation for given row.
        /// </remarks>
        public string DisplaySymbol { get; private set; }
        
        /// <remarks>
        /// Returns symbol state.
        /// </remarks>
        public Domain.ResolutionState ResolutionState { get; private set; }
        
        public string Description { get; private set; }
        
        public string LongDescription { get; private set; }
        
        public string NetChange { get; private set; }
       
        public string Spread { get; private set; }

        public Color ForeColor { get; private set; }

        public Color NetChangeForeColor { get; private set; }

        public Color BackColor { get; private set; }

        public FontStyle FontStyle { get; private set; }
        
        /// <summary>
        /// Set to true by the constructor; the internal setter lets only this assembly clear it.
        /// </summary>
        public bool IsNewData { get; internal set; }

        private readonly string _proposedSymbol;
    }
}
