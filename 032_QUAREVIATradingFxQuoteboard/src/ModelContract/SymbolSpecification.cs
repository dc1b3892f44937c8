/*
 * Describes a symbol and how far its resolution got. The private constructor is reached only
 * through the factories: one for NotStarted, one for InProgress with a proposed price, and one
 * that turns resolver output into a Resolved or Unresolved specification. Every state except
 * Resolved copies the proposed symbol into each string field and sets all flags to false. Equality
 * and the hash use only seven fields, so specifications that differ only in descriptions, display
 * text or symbol type compare equal.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;

namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
    internal sealed class SymbolSpecification : IEquatable<SymbolSpecification>
    {
        #region Construction

        /// <summary>
        /// The tradingPreferencesSymbol parameter is stored in TradingPreferenceSymbol.
        /// </summary>
        private SymbolSpecification(ResolutionState resolutionState, string proposedSymbol, double? proposedPrice, string fullSymbol,
            string displaySymbol, string launchSymbol, ExpressionDataType symbolType, string tradingPreferencesSymbol,
            string rootSymbol, string description, string longDescription, bool isDelayed, bool isEod, bool isInverted, bool isFractionalVolumeSupported)
        {
            ResolutionState = resolutionState;
            ProposedSymbol = proposedSymbol;
            ProposedPrice = proposedPrice;
            FullSymbol = fullSymbol;
            DisplaySymbol = displaySymbol;
            LaunchSymbol = launchSymbol;
            SymbolType = symbolType;
            TradingPreferenceSymbol = tradingPreferencesSymbol; // for prefs and trading components
            RootSymbol = rootSymbol;
            Description = description;
            LongDescription = longDescription;
            IsDelayed = isDelayed;
            IsEod = isEod;
            IsInverted = isInverted;
            IsFractionalVolumeSupported = isFractionalVolumeSupported;
        }
        
        #endregion
        
        #region Static Methods
               
        /// <summary>
        /// Despite its name, this can return Unresolved. An FxQuoteboardException raised inside is
        /// caught and logged, so a result is returned in that case.
        /// </summary>
        public static SymbolSpecification CreateInResolvedState(IResolvedExpressionData resolvedExpressionData)
        {
            try 
            {
                // On null this throws an FxQuoteboardException, which the catch below turns into
                // the all-empty Unresolved result.
                ExceptionUtility.VerifyNotNull(resolvedExpressionData, "resolvedExpressionData");

                string proposedSymbol = resolvedExpressionData.ProposedExpression;

                // An Unknown expression type gives Unresolved, with the proposed symbol in every
                // string field and no price.
                if(resolvedExpressionData.ExpressionType == ExpressionDataType.Unknown)
                {
                    return new SymbolSpecification(ResolutionState.Unresolved, proposedSymbol, null,
                                                   proposedSymbol, proposedSymbol, proposedSymbol, ExpressionDataType.Unknown,
                                                   proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, false, false, false, false);
                }

                // A resolved expression without a full symbol is logged and downgraded to the same
                // Unresolved shape.
                if(string.IsNullOrEmpty(resolvedExpressionData.InstrumentFullSymbol)) 
                {
                    Log.Error("[SymbolSpecification.CreateInResolvedState] Expression '{0}' is marked as resolved, but full symbol is empty. Changed to unresolved.", proposedSymbol);

                    return new SymbolSpecification(ResolutionState.Unresolved, proposedSymbol, null,
                                                   proposedSymbol, proposedSymbol, proposedSymbol, ExpressionDataType.Unknown,
                                                   proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, false, false, false, false);
                }

                // Description falls back to LongDescription. For example, with Description "" and
                // LongDescription "Euro", both Description and LongDescription become "Euro".
                string longDescription = resolvedExpressionData.Description;
                if(string.IsNullOrEmpty(longDescription))
                {
                    longDescription = resolvedExpressionData.LongDescription;
                }

                // DisplaySymbol is ShortDescription when present, otherwise the proposed symbol.
                string displaySymbol = resolvedExpressionData.ShortDescription;
                if(string.IsNullOrEmpty(displaySymbol))
                {
                    displaySymbol = proposedSymbol;
                }

                // The fallback text goes into the description slot, and the raw LongDescription
                // goes into its own slot. IsDelayed needs DelayMinutes above 0, but IsEod is set
                // when EodDelayMinutes is 0 or more, so 0 gives true and -1 gives false.
                // ProposedPrice is null.
                return new SymbolSpecification(ResolutionState.Resolved, proposedSymbol, null,
                    resolvedExpressionData.InstrumentFullSymbol, displaySymbol, resolvedExpressionData.LaunchSymbol, resolvedExpressionData.ExpressionType,
                    resolvedExpressionData.PreferenceSymbol, resolvedExpressionData.ContractRootSymbol, longDescription,
                    resolvedExpressionData.LongDescription, resolvedExpressionData.DelayMinutes > 0, resolvedExpressionData.EodDelayMinutes >= 0, resolvedExpressionData.IsInverted, resolvedExpressionData.IsFractionalVolumeSupported);

            } 
            catch (FxQuoteboardException exception) 
            {
                // Only FxQuoteboardException is caught here; other exceptions reach the caller.
                Log.Error(exception, "[SymbolSpecification..ctor] Failed to create instance.");
            }

            // Unlike the other Unresolved results, every string here is empty rather than the
            // proposed symbol.
            return new SymbolSpecification(ResolutionState.Unresolved, string.Empty, null, 
                string.Empty, string.Empty, string.Empty, ExpressionDataType.Unknown,
                string.Empty, string.Empty, string.Empty, string.Empty, false, false, false, false);
        }
        
        /// <summary>
        /// The only factory that keeps a proposed price; the state is InProgress.
        /// </summary>
        public static SymbolSpecification CreateInResolvingState(string proposedSymbol, double? proposedPrice)
        {
            return new SymbolSpecification(ResolutionState.InProgress, proposedSymbol, proposedPrice,
                proposedSymbol, proposedSymbol, proposedSymbol, ExpressionDataType.Unknown,
                proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, false, false, false, false);
        }

        public static SymbolSpecification CreateInNotStartedState()
        {
            // Delegates to the overload below with an empty proposed symbol.
            return CreateInNotStartedState(string.Empty);
        }

        public static SymbolSpecification CreateInNotStartedState(string proposedSymbol)
        {
            // Every string field holds the proposed symbol, and SymbolType is Unknown.
            return new SymbolSpecification(ResolutionState.NotStarted, proposedSymbol, null,
                proposedSymbol, proposedSymbol, proposedSymbol, ExpressionDataType.Unknown,
                proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, false, false, false, false);
        }

        #endregion
        
        #region Accessors
        
        public ResolutionState ResolutionState { get; private set; }

        public string ProposedSymbol { get; private set; }

        /// <summary>
        /// Only CreateInResolvingState sets a non-null value.
        /// </summary>
        public double? ProposedPrice { get; private set; }

        public string FullSymbol { get; private set; }

        /// <remarks>
        /// This property is for displaying; return shortest possible representation.
        /// </remarks>
        public string DisplaySymbol { get; private set; }

        public string LaunchSymbol { get; private set; }

        public ExpressionDataType SymbolType { get; private set; }

        public string TradingPreferenceSymbol { get; private set; }
        
        /// <summary>
        /// This property helps to work properly with options.
        /// ContractRootSymbol is used in Quote prices requests for instruments, which can't have its own quotes, like Apple stock options.
        /// </summary>
        public string RootSymbol { get; private set; }
        
        public string Description { get; private set; }

        public string LongDescription { get; private set; }

        public bool IsDelayed { get; private set; }

        /// <summary>
        /// Returns true when a symbol has EOD delay.
        /// </summary>
        public bool IsEod { get; private set; }

        /// <summary>
        /// Returns true when the expression is prefixed with the "1/" pattern, for example, "1/EBS_EURUSD".
        /// </summary>
        public bool IsInverted { get; private set; }

        /// <summary>
        /// Returns true when a symbol supports fractional volume, for example, in crypto market.
        /// </summary>
        public bool IsFractionalVolumeSupported { get; private set; }

        #endregion
               
        #region IEquatable
                
        /// <summary>
        /// DisplaySymbol, LaunchSymbol, SymbolType, the descriptions, the root and preference
        /// symbols and IsInverted are not compared.
        /// </summary>
        public bool Equals(SymbolSpecification other)
        {
            if(other == null)
            {
                return false;
            }

            return this.ResolutionState == other.ResolutionState &&
                this.ProposedSymbol == other.ProposedSymbol &&
                this.ProposedPrice == other.ProposedPrice &&
                this.FullSymbol == other.FullSymbol &&
                this.IsDelayed == other.IsDelayed &&
                this.IsEod == other.IsEod &&
                this.IsFractionalVolumeSupported == other.IsFractionalVolumeSupported;
        }
        
        #endregion
               
        #region Object
               
        public override bool Equals(object obj)
        {
            if(ReferenceEquals(this, obj))
            {
                return true;
            }

            return this.Equals(obj as SymbolSpecification);
        }

        public override int GetHashCode()
        {
            // Chains exactly the seven fields that Equals compares, so equal specifications hash
            // alike.
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, FullSymbol);
            
            hash = HashCodeUtility.hash(hash, ResolutionState);

            hash = HashCodeUtility.hash(hash, ProposedSymbol);

            hash = HashCodeUtility.hash(hash, ProposedPrice);

            hash = HashCodeUtility.hash(hash, IsDelayed);

            hash = HashCodeUtility.hash(hash, IsEod);

            hash = HashCodeUtility.hash(hash, IsFractionalVolumeSupported);

            return hash;
        }
        
        #endregion
    }
}
