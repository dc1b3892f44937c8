/*
 * Builds the nuggets that fill the spread matrix cells: outright and spread nuggets for trading
 * entities taken from the assigned model, and placeholder nuggets for empty cells. Outright and
 * spread nuggets are new on every call. Nuggets of the same layout key share one max-traded-volume
 * calculator kept in a dictionary, and empty nuggets are cached one per layout type. Display names
 * come from the contract info or from the model's description of the spread legs. Each newly
 * constructed nugget is announced through NuggetCreated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    public sealed class SpreadNuggetFactory
    {
        private readonly INuggetContainer _nuggetContainer;
        private readonly ISynchronizeInvoke _invoker;
        /// <summary>
        /// Repeated CreateEmptyNugget calls with the same layout type return this one shared
        /// instance.
        /// </summary>
        private readonly Dictionary<SpreadNuggetLayoutType, INugget> _emptyNuggets = new Dictionary<SpreadNuggetLayoutType, INugget>();
        /// <summary>
        /// One calculator per layout key, shared by every outright or spread nugget created for
        /// that key.
        /// </summary>
        private readonly Dictionary<SpreadNuggetLayoutType, IMaxValueCalculator> _nativeMaxTradedVolumeCalculators =
            new Dictionary<SpreadNuggetLayoutType, IMaxValueCalculator>();

        private ISpreadMatrixModel _spreadModel;
        private PreferencesTable _preferences;

        public SpreadNuggetFactory( INuggetContainer container, ISynchronizeInvoke invoker, PreferencesTable preferences )
        {
            // Container and invoker go through VerifyArgumentNotNull. Preferences go through
            // EnsureArgumentNotNull, whose returned value is the one stored.
            QUAREVIAUtils.VerifyArgumentNotNull( container, "container" );
            QUAREVIAUtils.VerifyArgumentNotNull( invoker, "invoker" );

            _nuggetContainer = container;
            _invoker = invoker;
            _preferences = QUAREVIAUtils.EnsureArgumentNotNull( preferences, "preferences" );
        }

        public event EventHandler<NuggetCreatedEventArgs> NuggetCreated;

        public ISpreadNugget CreateOutrightNugget( SpreadNuggetLayoutType layoutType, IContractInfo info )
        {
            // _spreadModel is dereferenced here without a null check, so Model must be assigned
            // before any outright or spread nugget is created.
            ITradingEntity tradingEntity = _spreadModel.GetOutright( info );
            string displayName,
                   displayNameHighlightedPart;
            getDisplayName( info, out displayName, out displayNameHighlightedPart );
            return createNugget( layoutType, tradingEntity, displayName, displayNameHighlightedPart );
        }

        public ISpreadNugget CreateSpreadNugget( SpreadNuggetLayoutType layoutType, SpreadIdentity spreadIdentity )
        {
            ITradingEntity tradingEntity = _spreadModel.GetSpread( spreadIdentity );
            string displayName,
                   displayNameHighlightedPart; 
            getDisplayName( spreadIdentity, out displayName, out displayNameHighlightedPart );
            return createNugget( layoutType, tradingEntity, displayName, displayNameHighlightedPart );
        }

        public INugget CreateEmptyNugget( SpreadNuggetLayoutType layoutType )
        {
            INugget nugget;
            // NuggetCreated fires only when the nugget is first built. A cache hit returns the
            // existing nugget without raising the event.
            if( !_emptyNuggets.TryGetValue( layoutType, out nugget ) )
            {
                nugget = new EmptySpreadNugget( _nuggetContainer );
                SpreadNuggetViewBase.SetLayoutType( nugget.View, layoutType );
                _emptyNuggets.Add( layoutType, nugget );
                EventsHelper.SafeInvoke( NuggetCreated, this, new NuggetCreatedEventArgs( nugget ) );
            }
            return nugget;
        }

        /// <summary>
        /// Write-only. Assigning a different model changes name and key choices for later calls,
        /// but calculators and empty nuggets already cached are kept.
        /// </summary>
        public ISpreadMatrixModel Model
        {
            set
            {
                _spreadModel = value;
            }
        }

        private ISpreadNugget createNugget( SpreadNuggetLayoutType layoutType,
                                            ITradingEntity tradingEntity,
                                            string displayName,
                                            string displayNameHighlightedPart )
        {
            IMaxValueCalculator maxValueCalculator = getOrCreateNativeMaxTradedVolumeCalculator( layoutType );
            ISpreadNugget spreadNugget = new SpreadNugget( tradingEntity,
                                               _nuggetContainer,
                                               displayName,
                                               displayNameHighlightedPart,
                                               _invoker,
                                               maxValueCalculator);
            SpreadNuggetViewBase.SetLayoutType( spreadNugget.View, layoutType );
            EventsHelper.SafeInvoke(NuggetCreated, this, new NuggetCreatedEventArgs(spreadNugget));

            return spreadNugget;
        }

        private IMaxValueCalculator getOrCreateNativeMaxTradedVolumeCalculator( SpreadNuggetLayoutType layoutType )
        {
            // A model with a single commodity symbol is intra-commodity, and there the horizontal,
            // vertical and corner outright layouts share the Outright key. Example: with one
            // symbol, HorizontalOutright and CornerOutright get the same calculator; with two
            // symbols, each gets its own.
            if( isIntraCommodityModel( _spreadModel ) )
            {
                if( layoutType == SpreadNuggetLayoutType.HorizontalOutright
                    || layoutType == SpreadNuggetLayoutType.VerticalOutright
                    || layoutType == SpreadNuggetLayoutType.CornerOutright )
                {
                    layoutType = SpreadNuggetLayoutType.Outright;
                }
            }
            IMaxValueCalculator calculator;
            if( !_nativeMaxTradedVolumeCalculators.TryGetValue( layoutType, out calculator ) )
            {
                calculator = new MaxValueCalculator( 0 );
                _nativeMaxTradedVolumeCalculators.Add( layoutType, calculator );
            }
            return calculator;
        }

        private static bool isIntraCommodityModel( ISpreadMatrixModel model )
        {
            // A null model counts as not intra-commodity.
            return ( model != null )
                   && ( model.CommoditySymbols.Length == 1 );
        }

        private void getDisplayName(IContractInfo info, out string displayName, out string displayNameHighlightedPart)
        {
            // Alias and crack contracts show RowContract. Other contracts show only the suffix in
            // an intra-commodity model, and the full display name otherwise.
            if ( info.IsAlias || info.ContractType == ContractTypes.Crack )
            {
                displayName = info.RowContract;
            }
            else
            {
                displayName = isIntraCommodityModel( _spreadModel ) ? info.ContractSuffix : info.ContractDisplayName;
            }
            // When the IsQuareviaDialect preference is true, the highlighted part is the contract
            // suffix; otherwise it is the whole display name. The null checks below make both out
            // values non-null.
            displayNameHighlightedPart = _preferences.GetPreference<bool>( PreferencesKey.IsQuareviaDialect ) ? info.ContractSuffix : displayName;

            displayName = displayName ?? string.Empty;
            displayNameHighlightedPart = displayNameHighlightedPart ?? string.Empty;
        }

        private void getDisplayName(SpreadIdentity spreadIdentity, out string displayName, out string displayNameHighlightedPart)
        {
            // Without a model, both names are empty strings.
            if (_spreadModel == null)
            {
                displayName = string.Empty;
                displayNameHighlightedPart = string.Empty;
                return;
            }

            _spreadModel.CreateDescription( out displayName, InstrumentDescriptionType.ExpressionDisplayWithStrategyName, spreadIdentity.Legs );
            displayName = displayName ?? string.Empty;
            // For spreads, the highlighted part is the whole description built from the legs.
            displayNameHighlightedPart = displayName;
        }
    }
}
