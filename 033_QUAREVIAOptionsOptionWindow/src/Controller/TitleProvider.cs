using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;
using QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract;
using System;
using System.Globalization;
using System.Linq;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides information that is used by consumers to set up option window the title.
	/// </summary>
	internal sealed class TitleProvider
	{
		private readonly ISymbolResolutionTracker _symbolResolver;
		private readonly IOptionMetadataContext _optionMetadataContext;
		private readonly IDataRequestTracker _dataSource;
		private readonly IOptionPricingContextHolder _optionPricingContextHolder;
		private readonly OptionSeriesInfoRequest _optionSeriesInfoRequest;
		private State _state;
		/// <summary>
		/// Shown in the title until resolution finishes; never null.
		/// </summary>
		private string _proposedSymbol = string.Empty;

		/// <summary>
		/// Initializes an instance of the <see cref="TitleProvider"/> class that is used to provide title information to the window. 
		/// </summary>
		/// <param name="symbolResolver"> symbol resolving tracker. </param>
		/// <param name="optionMetadataContext"> option metadata loading tracker. </param>
		/// <param name="dataSource"> option window data source information provider. </param>
		/// <param name="optionPricingContextHolder"> contains both current option calculation parameters and calculation model specification. </param>
		/// <param name="cdpAdapter"> provides access to dynamic (observable) data collections. </param>
		public TitleProvider(ISymbolResolutionTracker symbolResolver, IOptionMetadataContext optionMetadataContext,
							 IDataRequestTracker dataSource, IOptionPricingContextHolder optionPricingContextHolder,
							 ICdpAdapter cdpAdapter)
		{
			_symbolResolver = symbolResolver;
			_optionMetadataContext = optionMetadataContext;
			_dataSource = dataSource;
			_optionPricingContextHolder = optionPricingContextHolder;
			_optionSeriesInfoRequest = new OptionSeriesInfoRequest(cdpAdapter);
		}
		public event EventHandler<DataEventArgs<TitleData>> TitleDataChanged;

		/// <summary>
		/// Gets data that is used to set up option window title: actual string, short string without working that is information also, and short string that does not include option calculation method specification.
		/// </summary>
		public TitleData TitleData { get; private set; }

		/// <summary>
		/// Sets symbol that is proposed to use in option window.
		/// </summary>
		/// <param name="symbol"> symbol that is proposed to use in option window. </param>
		public void SetProposedSymbol(string symbol)
		{
			_proposedSymbol = symbol ?? string.Empty;
		}
		/// <summary>
		/// Updates option window title.
		/// </summary>
		public void Refresh()
		{
			// Series info is requested only once per metadata load; Clear resets it to NotStarted
			// so a new symbol resolves again.
			if (_optionMetadataContext.OptionDataRequestStatus == OptionDataRequestStatus.Available &&
				_optionSeriesInfoRequest.Status == ResolutionStatus.NotStarted)
			{
				SymbolSpecification symbolSpec = _optionMetadataContext.GetSymbolSpecifications().FirstOrDefault();
				// When there are no symbol specifications, null is passed to Resolve.
				_optionSeriesInfoRequest.Resolve(symbolSpec?.FullSymbol);
			}
			TitleKind titleKind = makeTitleKind(_symbolResolver.Status, _optionMetadataContext.OptionDataRequestStatus, _optionSeriesInfoRequest.Status);
			// The commodity from series info replaces the typed symbol only once everything is
			// resolved.
			State state = new State
			{
				TitleKind = titleKind,
				Symbol = titleKind == TitleKind.Resolved ? _optionSeriesInfoRequest.Data.Commodity : _proposedSymbol,
				ModelName = _optionPricingContextHolder.ModelName,
				MonthSpec = _optionMetadataContext.GetSelectedMonthSpec(),
				ShowWorking = _dataSource.IsDataRequestInProgress,
			};
			// The title is rebuilt and the event raised only when a displayed input changed, so
			// repeated refreshes cost nothing.
			if (state.Equals(_state))
				return;
			_state = state;
			TitleData = buildTitle(state, _optionSeriesInfoRequest.Data);
			TitleDataChanged?.Invoke(this, new DataEventArgs<TitleData>(TitleData));
		}

		/// <summary>
		/// Resets option window title data.
		/// </summary>
		public void Clear()
		{
			// Resetting to default makes the next Refresh differ and raise TitleDataChanged again.
			_state = default(State);
			_optionSeriesInfoRequest.Clear();
		}

		/// <summary>
		/// The symbol status decides first; once it is past those states, unavailable metadata or
		/// an unresolved series yields Unresolved, both ready yields Resolved, and anything else
		/// counts as still in progress.
		/// </summary>
		private static TitleKind makeTitleKind(ResolutionStatus symbol, OptionDataRequestStatus optionMetadata, ResolutionStatus optionSeries)
		{
			switch (symbol)
			{
				case ResolutionStatus.NotStarted:
					return TitleKind.NotStarted;
				case ResolutionStatus.InProgress:
					return TitleKind.InProgress;
				case ResolutionStatus.Unresolved:
					return TitleKind.Unresolved;
				default:
					if (optionMetadata == OptionDataRequestStatus.Unavailable ||
						optionSeries == ResolutionStatus.Unresolved)
						return TitleKind.Unresolved;
					if (optionMetadata == OptionDataRequestStatus.Available &&
						optionSeries == ResolutionStatus.Resolved)
						return TitleKind.Resolved;
					return TitleKind.InProgress;
			}
		}
		private static TitleData buildTitle(State state, OptionSeriesInfo optionSeries)
		{
			switch (state.TitleKind)
			{
				case TitleKind.InProgress:
					string symbolResolutionStatus = string.Format(Resources.RESOLVE_SYMBOL_IN_PROGRESS_TEMPLATE, state.Symbol);
					return new TitleData(symbolResolutionStatus, state.Symbol, state.Symbol, string.Empty);
				case TitleKind.Unresolved:
					string unresolvedSymbol = string.Format(Resources.UNRESOLVED_SYMBOL_TEMPLATE, state.Symbol);
					return new TitleData(unresolvedSymbol, state.Symbol, state.Symbol, string.Empty);
				case TitleKind.Resolved:
					// Without a selected month only the commodity is shown.
					if (state.MonthSpec == null)
						return new TitleData(state.Symbol, state.Symbol, state.Symbol, string.Empty);
					// Invariant culture keeps month names in English whatever the UI culture, e.g.
					// month 3 gives "March".
					string month = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(state.MonthSpec.Month);
					string model = string.Format(Resources.MODEL_TEMPLATE, state.ModelName);
					// The working suffix goes only into the full title, so the short variants stay
					// stable while data loads.
					string working = state.ShowWorking ? " " + Resources.WORKING : string.Empty;
					string titleActual = optionSeries.Commodity + ", " + month + ", " + state.MonthSpec.Year + " - " + optionSeries.Description + " (" + optionSeries.UnderlyingSymbol + ") - " + model + working;
					string titleWithoutModelWithoutWorking = optionSeries.Commodity + ", " + month + ", " + state.MonthSpec.Year + " (" + optionSeries.UnderlyingSymbol + ")";
					string titleWithModel = titleWithoutModelWithoutWorking + " - " + state.ModelName;
					return new TitleData(titleActual, titleWithModel, titleWithoutModelWithoutWorking, string.Empty);
				default:
					return new TitleData(state.Symbol, state.Symbol, state.Symbol, string.Empty);
			}
		}

		private struct State : IEquatable<State>
		{
			public TitleKind TitleKind;
			public string Symbol;
			public string ModelName;
			public MonthSpecification MonthSpec;
			public bool ShowWorking;
			public bool Equals(State other)
			{
				// MonthSpec is compared with Equals rather than by reference, so an equal month
				// selected again does not change the title.
				return TitleKind == other.TitleKind &&
					   Symbol == other.Symbol &&
					   ModelName == other.ModelName &&
					   Equals(MonthSpec, other.MonthSpec) &&
					   ShowWorking == other.ShowWorking;
			}
			public override bool Equals(object obj)
			{
				if (obj is State)
				{
					State other = (State)obj;
					return Equals(other);
				}
				return false;
			}
			public override int GetHashCode()
			{
				int hash = HashCodeUtility.SEED;
				hash = HashCodeUtility.hash(hash, TitleKind);
				hash = HashCodeUtility.hash(hash, Symbol);
				hash = HashCodeUtility.hash(hash, ModelName);
				hash = HashCodeUtility.hash(hash, MonthSpec);
				hash = HashCodeUtility.hash(hash, ShowWorking);
				return hash;
			}
		}
		private enum TitleKind
		{
			NotStarted,
			InProgress,
			Resolved,
			Unresolved,
		}
	}
}
