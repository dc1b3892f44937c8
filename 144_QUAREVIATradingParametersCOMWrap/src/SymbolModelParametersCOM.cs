/*
 * Base parameter holder for a symbol. The name and q-formula flag are fixed at construction, while
 * the color can be set later.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Trading.Parameters.COMInterop;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
    internal class SymbolModelParametersCOM : IModelParameters
    {
        #region Private members

        private readonly string _symbolName;
        private readonly bool _isQFormula;
        /// <summary>
        /// Defaults to Color.Empty until something assigns it.
        /// </summary>
        private Color _symbolColor;

        #endregion

        #region Constructors

        /// <summary>
        /// Only derived types can create instances. A null or empty name throws ArgumentException,
        /// but a whitespace-only name such as " " passes.
        /// </summary>
        protected SymbolModelParametersCOM(string symbolName, bool isQFormula)
        {
            if (string.IsNullOrEmpty(symbolName))
                throw new ArgumentException("Symbol name can't be null or empty string.", nameof(symbolName));
            _symbolName = symbolName;
            _isQFormula = isQFormula;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets symbol name.
        /// </summary>
        public string SymbolName
        {
            [DebuggerStepThrough]
            get { return _symbolName; }
        }

        /// <summary>
        /// Specifies whether symbol is q formula symol or not.
        /// </summary>
        public bool IsQFormula
        {
            [DebuggerStepThrough]
            get { return _isQFormula; }
        }

        /// <summary>
        /// Gets or sets symbol color.
        /// </summary>
        public Color SymbolColor
        {
            [DebuggerStepThrough]
            get { return _symbolColor; }
            [DebuggerStepThrough]
            set { _symbolColor = value; }
        }

        #endregion
    }
}
