/*
 * Immutable description of a trading symbol as it goes through expression resolution. It is built
 * from raw text (CreateInitial), in a given state (CreateInState), or from resolved expression
 * data (CreateFromExpressionData). The main constructor replaces empty display, full, commodity
 * and preference symbols with the proposed symbol. Equals and GetHashCode cover the symbol
 * strings, formula ids, resolve state, delay and data flags, but not LaunchSymbol,
 * PreferenceSymbol, RootSymbol, QFormulaName, ExpressionType, IsInverted, IsOptionsRelated, the AO
 * expression or ExchangeId.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.Monitor.Domain.Data
{
	public sealed class SymbolSpecification : IEquatable<SymbolSpecification>
	{
		public readonly string FullSymbol;
		/// <summary>
		/// The only settable member. Constructors copy FullSymbol (the proposed symbol for the
		/// prefix path) into it, and CreateFromExpressionData then overwrites it with the resolved
		/// launch symbol.
		/// </summary>
		public string LaunchSymbol { get; private set; }
		public readonly string ProposedSymbol;
		public readonly string ExpressionQName;
		public readonly string ExpressionQNumber;
		public readonly string DisplaySymbol;
		public readonly string CommoditySymbol;
		public readonly string PreferenceSymbol;

		public readonly string Description;

		public readonly Guid? QFormulaId;
		/// <summary>
		/// Never null after construction; a null argument becomes an empty list.
		/// </summary>
		public readonly IList<Guid> QFormulaSegmentsIds;
		public readonly string QFormulaName;

		public readonly ResolveState ResolveState;
		/// <summary>
		/// Minutes of delay; any nonzero value makes IsSymbolDelayed true.
		/// </summary>
		public readonly int DelayMinutes;
		public readonly bool IsEodSymbol;
		public readonly bool HasNoTradeQuotes;
		public readonly ExpressionDataType ExpressionType;
		public readonly bool IsInverted;
		public readonly bool IsOptionsRelated;
		/// <summary>
		/// Read only through AoExpressionId; null when the prefix constructor built this instance.
		/// </summary>
		readonly IAoExpression _aoExpression;
		public readonly string RootSymbol;
		public readonly bool HasDetailedOrderBook;
		public readonly bool IsFractionalVolumeSupported;
		public readonly bool HasReversedScale;
		public readonly int ExchangeId;

		/// <summary>
		/// Passes commoditySymbol a second time as rootSymbol. RootSymbol therefore keeps the raw
		/// argument, while CommoditySymbol gets the fallback: a null commodity with proposed "ABC"
		/// gives CommoditySymbol "ABC" and RootSymbol null.
		/// </summary>
		internal SymbolSpecification(string proposedSymbol, string expressionQName, string expressionQNumber,
			string description, string displaySymbol, string fullSymbol, string commoditySymbol, string preferenceSymbol,
			Guid? qFormulaId, IList<Guid> qformulaSegmentsIds, string qFormulaName, ResolveState resolveState,
			int delayMinutes, bool isEodSymbol, bool hasNoTradeQuotes, ExpressionDataType expressionType, bool isInverted,
			bool isOptionsRelated, IAoExpression aoExpression, bool hasDetailedOrderBook, bool isFractionalVolumeSupported,
            bool hasReversedScale, int exchangeId)
			: this(proposedSymbol, expressionQName, expressionQNumber, description, displaySymbol, fullSymbol, commoditySymbol, preferenceSymbol,
			qFormulaId, qformulaSegmentsIds, qFormulaName, resolveState, delayMinutes, isEodSymbol, hasNoTradeQuotes, expressionType, isInverted,
			isOptionsRelated, aoExpression, commoditySymbol, hasDetailedOrderBook, isFractionalVolumeSupported, hasReversedScale, exchangeId)
		{
		}

        private SymbolSpecification(string proposedSymbol, string expressionQName, string expressionQNumber,
            string description, string displaySymbol, string fullSymbol, string commoditySymbol, string preferenceSymbol,
            Guid? qFormulaId, IList<Guid> qformulaSegmentsIds, string qFormulaName, ResolveState resolveState,
            int delayMinutes, bool isEodSymbol, bool hasNoTradeQuotes, ExpressionDataType expressionType, bool isInverted,
            bool isOptionsRelated, IAoExpression aoExpression, string rootSymbol, bool hasDetailedOrderBook, bool isFractionalVolumeSupported,
            bool hasReversedScale, int exchangeId)
        {
            ProposedSymbol = proposedSymbol;
            ExpressionQName = expressionQName;
            ExpressionQNumber = expressionQNumber;

			// Only logs and does not reject. CreateInState passes the Unresolvable type and so
			// never triggers this; resolved data with an empty short or long description does.
			if ((expressionType != ExpressionDataType.Unresolvable) && (string.IsNullOrEmpty(displaySymbol) || string.IsNullOrEmpty(description)))
			{
				Log.Warn("[SymbolSpecification.SymbolSpecification] Symbol description is empty. " +
					"ProposedSymbol: {0}, FullSymbol: {1}, ExpressionType: {2}, ".FormatWith(proposedSymbol, fullSymbol, expressionType) +
					"DisplaySymbol: {0}, Description: {1}, ResolveState: {2}.".FormatWith(displaySymbol, description, resolveState));
			}

            // Order matters: Description falls back to DisplaySymbol after DisplaySymbol has got
            // its own fallback. For example, display "" and description "" with proposed "ABC"
            // give "ABC" for both.
            DisplaySymbol = string.IsNullOrEmpty(displaySymbol) ? proposedSymbol : displaySymbol;
            Description = string.IsNullOrEmpty(description) ? DisplaySymbol : description;

            FullSymbol = string.IsNullOrEmpty(fullSymbol) ? proposedSymbol : fullSymbol;
            LaunchSymbol = FullSymbol;
            CommoditySymbol = string.IsNullOrEmpty(commoditySymbol) ? proposedSymbol : commoditySymbol;
            PreferenceSymbol = string.IsNullOrEmpty(preferenceSymbol) ? proposedSymbol : preferenceSymbol;
            QFormulaId = qFormulaId;
            // Replacing null with an empty list lets Equals and GetHashCode use the segments
            // without a null check.
            QFormulaSegmentsIds = qformulaSegmentsIds ?? new List<Guid>();
            ResolveState = resolveState;
            DelayMinutes = delayMinutes;
            IsEodSymbol = isEodSymbol;
            HasNoTradeQuotes = hasNoTradeQuotes;
            ExpressionType = expressionType;
            IsInverted = isInverted;
            IsOptionsRelated = isOptionsRelated;
            _aoExpression = aoExpression;
            RootSymbol = rootSymbol;
            HasDetailedOrderBook = hasDetailedOrderBook;
            IsFractionalVolumeSupported = isFractionalVolumeSupported;
            HasReversedScale = hasReversedScale;
            ExchangeId = exchangeId;
            QFormulaName = qFormulaName;
        }

		/// <summary>
		/// Used only by CreateInitial for prefixed symbols. It marks the instance Unresolvable with
		/// no AO expression, so AoExpressionId is empty. QFormulaName is left unset, so IsQFormula
		/// is false. DisplaySymbol gets no fallback here and can be empty.
		/// </summary>
		private SymbolSpecification(string proposedSymbol, string displaySymbol)
		{
			ProposedSymbol = proposedSymbol;
			ExpressionQName = proposedSymbol;
			ExpressionQNumber = proposedSymbol;

			DisplaySymbol = displaySymbol;
			Description = displaySymbol;
			FullSymbol = proposedSymbol;
			LaunchSymbol = proposedSymbol;
			CommoditySymbol = proposedSymbol;
			PreferenceSymbol = proposedSymbol;
			QFormulaId = null;
			QFormulaSegmentsIds = new List<Guid>();
			ResolveState = ResolveState.Unresolvable;
			DelayMinutes = 0;
			IsEodSymbol = false;
			HasNoTradeQuotes = false;
			ExpressionType = ExpressionDataType.Unresolvable;
			IsInverted = false;
			IsOptionsRelated = false;
			_aoExpression = null;
			RootSymbol = proposedSymbol;
			HasDetailedOrderBook = false;
			IsFractionalVolumeSupported = false;
			HasReversedScale = false;
			ExchangeId = 0;
		}

		public bool IsSyntheticUds { get { return ExpressionType.Contains(ExpressionDataType.UserDefinedSynthetic); } }

		/// <summary>
		/// True for either the intra-exchange or the inter-exchange synthetic strategy type.
		/// </summary>
		public bool IsSyntheticStrategy { get { return ExpressionType.Contains(ExpressionDataType.IntraExchangeSyntheticStrategy) || ExpressionType.Contains(ExpressionDataType.InterExchangeSyntheticStrategy); } }

		/// <summary>
		/// CreateInState accepts only delays of 0 or more; CreateFromExpressionData copies the
		/// resolved value as it is.
		/// </summary>
		public bool IsSymbolDelayed
		{
			get { return DelayMinutes != 0; }
		}

		/// <summary>
		/// For CreateInState results this is the proposed symbol, through EmptyAoExpression.
		/// </summary>
		public string AoExpressionId
		{
			get { return _aoExpression == null ? string.Empty : _aoExpression.Id; }
		}

		/// <summary>
		/// Depends on the name, not on QFormulaId. CreateInitial and CreateInState can carry an id
		/// but pass an empty name, so they report false.
		/// </summary>
		public bool IsQFormula
		{
			get
			{
				return !string.IsNullOrEmpty(QFormulaName);
			}
		}

		/// <summary>
		/// CreateInitial treats a proposed symbol that starts with any of these as unresolvable and
		/// strips the prefix for display.
		/// </summary>
		public static readonly string[] UNRESOLVABLE_SYMBOL_PREFIXES = new[] { @"'", @"#", @"`", @"\" };

		/// <summary>
		/// A non-Resolved state fails the first test, so every CreateInitial and CreateInState
		/// result is disabled for trading unless it was created with ResolveState.Resolved.
		/// </summary>
		public bool IsSymbolEnabledForTrading()
		{
			return ResolveState == ResolveState.Resolved && !IsInverted && !ExpressionType.Contains(ExpressionDataType.SyntheticSpread) && !IsEodSymbol;
		}

		/// <summary>
		/// Catches prefix-path instances whose text was only the prefix: proposed "#" gives
		/// DisplaySymbol "", so this returns true.
		/// </summary>
		public bool IsEmptyUnresolvableSpecification()
		{
			return ResolveState == ResolveState.Unresolvable && string.IsNullOrEmpty(DisplaySymbol);
		}

		/// <summary>
		/// Ordinal, case-sensitive match against the proposed, display and full forms only;
		/// commodity, preference and launch symbols are not checked.
		/// </summary>
		public bool MatchSymbol(string symbol)
		{
			return ProposedSymbol == symbol || DisplaySymbol == symbol || FullSymbol == symbol;
		}

		/// <summary>
		/// Rules out only null and empty; whitespace passes.
		/// </summary>
		public static bool IsSymbolValid(string proposedSymbol)
		{
			return !string.IsNullOrEmpty(proposedSymbol);
		}

		/// <summary>
		/// QFormulaId comes from the formula info whenever that is present, including on the two
		/// unresolved returns below.
		/// </summary>
		public static SymbolSpecification CreateFromExpressionData(IResolvedExpressionData resolvedExpressionData)
		{
			string expression = resolvedExpressionData.ProposedExpression;

			Guid? qFormulaId = null;
			QFormulaInfo? qFormulaInfo = resolvedExpressionData.QFormulaInfo;
			if (qFormulaInfo.HasValue)
			{
				qFormulaId = qFormulaInfo.Value.Id;
			}

			// An Unresolvable type gives ResolveState.Unresolved (not Unresolvable), with no
			// segments, no delay and no EOD flag.
			if (resolvedExpressionData.ExpressionType == ExpressionDataType.Unresolvable)
			{
				return CreateInState(expression, ResolveState.Unresolved, qFormulaId, new Guid[0], 0, false);
			}
			else if (string.IsNullOrEmpty(resolvedExpressionData.InstrumentFullSymbol) || resolvedExpressionData.AoExpression == null ||
					 string.IsNullOrEmpty(resolvedExpressionData.AoExpression.Id))
			{
				// A resolved type that lacks a full symbol or an AO expression id is downgraded
				// the same way, after an error log.
				Log.Error("[SymbolSpecification.CreateFromExpressionData] Expression '{0}' is marked as resolved, but full symbol or AO expression id is empty. Changed to unresolved.", expression);
				return CreateInState(expression, ResolveState.Unresolved, qFormulaId, new Guid[0], 0, false);
			}

			// When formula info is present it supplies the tooltip as the description and the
			// formula name; otherwise the description is LongDescription and the name is empty.
			// Any EodDelayMinutes of 0 or more marks an EOD symbol (-1 gives false, 0 gives true).
			// The initializer then replaces LaunchSymbol after the constructor set it to
			// FullSymbol.
			var newSymbol = new SymbolSpecification(
					proposedSymbol: expression,
					expressionQName: resolvedExpressionData.ExpressionQName,
					expressionQNumber: resolvedExpressionData.ExpressionQNumber,
					description: qFormulaInfo.HasValue ? qFormulaInfo.Value.Tooltip : resolvedExpressionData.LongDescription,
					displaySymbol: resolvedExpressionData.ShortDescription,
					fullSymbol: resolvedExpressionData.InstrumentFullSymbol,
					commoditySymbol: resolvedExpressionData.CommoditySymbol,
					preferenceSymbol: resolvedExpressionData.PreferenceSymbol,
					qFormulaId: qFormulaId,
					qformulaSegmentsIds: resolvedExpressionData.QFormulaSegmentsIds,
					qFormulaName: qFormulaInfo.HasValue ? qFormulaInfo.Value.Name : string.Empty,
					resolveState: ResolveState.Resolved,
					delayMinutes: resolvedExpressionData.DelayMinutes,
					isEodSymbol: resolvedExpressionData.EodDelayMinutes >= 0,
					hasNoTradeQuotes: resolvedExpressionData.UsesBidsAsksInBars,
					expressionType: resolvedExpressionData.ExpressionType,
					isInverted: resolvedExpressionData.IsInverted,
					isOptionsRelated: resolvedExpressionData.IsOptionsRelated,
					aoExpression: resolvedExpressionData.AoExpression,
					hasDetailedOrderBook: resolvedExpressionData.HasDetailedOrderBook,
					isFractionalVolumeSupported: resolvedExpressionData.IsFractionalVolumeSupported,
					hasReversedScale: resolvedExpressionData.HasReversedScale,
					exchangeId: resolvedExpressionData.ExchangeId)
			{
				LaunchSymbol = resolvedExpressionData.LaunchSymbol
			};

            return newSymbol;
        }

		/// <summary>
		/// Prefixes are tried in array order and the first match wins: "#ES" gives DisplaySymbol
		/// "ES" and ResolveState.Unresolvable. Any other symbol starts in NotStarted. A null
		/// proposedSymbol fails at StartsWith before the null check in CreateInState is reached.
		/// </summary>
		public static SymbolSpecification CreateInitial(string proposedSymbol, Guid? qFormulaId = null, IList<Guid> qformulaSegmentsIds = null)
		{
			foreach (string prefix in UNRESOLVABLE_SYMBOL_PREFIXES)
			{
				if (proposedSymbol.StartsWith(prefix))
				{
					string displaySymbol = proposedSymbol.Substring(prefix.Length);
					return new SymbolSpecification(proposedSymbol, displaySymbol);
				}
			}

			return CreateInState(proposedSymbol, ResolveState.NotStarted, qFormulaId, qformulaSegmentsIds, 0, false);
		}

		/// <summary>
		/// Uses the proposed symbol for every symbol field and the description, with the
		/// Unresolvable type, no formula name and an EmptyAoExpression. delayMinutes must be 0 or
		/// more.
		/// </summary>
		public static SymbolSpecification CreateInState(string proposedSymbol, ResolveState resolveState, Guid? qFormulaId, IList<Guid> qformulaSegmentsIds,
			int delayMinutes, bool isEodSymbol)
		{
			proposedSymbol.VerifyArgumentNotNull("proposedSymbol");
			delayMinutes.VerifyArgumentInRange(0, int.MaxValue, "delayMinutes");

			return new SymbolSpecification(proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol, proposedSymbol,
				qFormulaId, qformulaSegmentsIds, string.Empty, resolveState, delayMinutes, isEodSymbol, false, ExpressionDataType.Unresolvable, false,
				false, new EmptyAoExpression(proposedSymbol), false, false, false, 0);
		}

		/// <summary>
		/// Compares each field in turn, with ListEquals for the segment ids. Keep this list in step
		/// with GetHashCode, or equal specifications could hash differently.
		/// </summary>
		public bool Equals(SymbolSpecification other)
		{
			if (other == null)
			{
				return false;
			}

			return ProposedSymbol == other.ProposedSymbol
				&& ExpressionQName == other.ExpressionQName
				&& ExpressionQNumber == other.ExpressionQNumber
				&& DisplaySymbol == other.DisplaySymbol
				&& CommoditySymbol == other.CommoditySymbol
				&& Description == other.Description
				&& FullSymbol == other.FullSymbol
				&& QFormulaId == other.QFormulaId
				&& QFormulaSegmentsIds.ListEquals(other.QFormulaSegmentsIds)
				&& ResolveState == other.ResolveState
				&& DelayMinutes == other.DelayMinutes
				&& IsEodSymbol == other.IsEodSymbol
				&& HasNoTradeQuotes == other.HasNoTradeQuotes
				&& HasDetailedOrderBook == other.HasDetailedOrderBook
				&& IsFractionalVolumeSupported == other.IsFractionalVolumeSupported
				&& HasReversedScale == other.HasReversedScale;
		}

		/// <summary>
		/// The reference check is a shortcut; any other object turns into null through as and
		/// compares false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as SymbolSpecification);
		}

		/// <summary>
		/// Hashes the same sixteen fields that Equals compares, in the same order, chained from
		/// HashCodeUtility.SEED.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeUtility.SEED
				.hash(ProposedSymbol)
				.hash(ExpressionQName)
				.hash(ExpressionQNumber)
				.hash(DisplaySymbol)
				.hash(CommoditySymbol)
				.hash(Description)
				.hash(FullSymbol)
				.hash(QFormulaId)
				.hash(QFormulaSegmentsIds)
				.hash(ResolveState)
				.hash(DelayMinutes)
				.hash(IsEodSymbol)
				.hash(HasNoTradeQuotes)
				.hash(HasDetailedOrderBook)
				.hash(IsFractionalVolumeSupported)
				.hash(HasReversedScale);
		}
	}
}
