/*
 * Holds spread settings as a plain value holder for COM callers, filled by
 * SpreadModelCOM.GetParameters. Nothing here is linked back to the model, so changing these
 * properties does not alter it.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
    internal sealed class SpreadModelParametersCOM : SymbolModelParametersCOM, ISpreadModelParameters
    {
        #region Private members

        /// <summary>
        /// Starts as an empty array, so Legs and FillLegs return an empty array rather than null if
        /// nothing was ever assigned.
        /// </summary>
        private SpreadLeg[] _legs = new SpreadLeg[0];

        #endregion

        #region Constructors

        public SpreadModelParametersCOM(string symbolName, bool isQFormula)
            : base(symbolName, isQFormula)
        {
        }

        #endregion

        #region Destructors and finalizers

        ~SpreadModelParametersCOM()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets spread model legs collection.
        /// </summary>
        public SpreadLeg[] Legs
        {
            [DebuggerStepThrough]
            get
            {
                return _legs;
            }
            [DebuggerStepThrough]
            set
            {
                value.VerifyArgumentNotNull("value");
                // The array reference is stored as given, not copied, so later changes to its
                // elements by the caller show through Legs.
                _legs = value;
            }
        }

        public SpreadOverfillManagement OverfillManagement { get; set; }

        public SpreadAlignToStrategyLots AlignToStrategyLots { get; set; }

        public bool SkipSecondaryPriceAdjustment { get; set; }

        public COMInterop.RoundingMode RoundingMode { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the same array reference as Legs through the ref parameter; whatever array the
        /// caller passed in is replaced, not filled.
        /// </summary>
        public void FillLegs(ref SpreadLeg[] legs)
        {
            legs = _legs;
        }

        #endregion
    }
}
