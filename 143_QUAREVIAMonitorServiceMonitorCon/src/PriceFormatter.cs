/*
 * Turns prices into display strings and back for each symbol, using scale data from one observer
 * per symbol kept in a dictionary. An observer is subscribed only while trading is enabled and the
 * symbol is enabled. AddSymbol, ReplaceSymbol and OnTradingEnablementChanged subscribe, while
 * RemoveSymbol and Dispose release. Formatting and parsing look up the symbol's observer and fail
 * the Verify check when none exists. They return an empty string or null until the observer is
 * Active and has delivered data. Plain-text variants use the adaptive display specification, and
 * normalized ones use the regular specification.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using IPriceFormatter = QUAREVIA.Monitor.Model.Data.IPriceFormatter;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController
{
	internal sealed class PriceFormatter : IPriceFormatter, System.IDisposable
	{
		#region Private Members
		/// <summary>
		/// This framework formatter, not the IPriceFormatter alias the class implements, does the
		/// actual text conversion.
		/// </summary>
		private readonly QUAREVIA.Framework.Service.PriceFormattingContract.IPriceFormatter _priceFormatter = new QUAREVIA.Framework.Service.PriceFormatting.PriceFormatter();
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly IScaleProvider _scaleProvider;
		private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
		/// <summary>
		/// Holds one observer per subscribed symbol; a symbol disabled for trading has no entry.
		/// </summary>
		private readonly IDictionary<SymbolId, IObserver<ScaleData>> _contractScaleDataMap = new Dictionary<SymbolId, IObserver<ScaleData>>();
		#endregion

		#region Constructor
		public PriceFormatter(
			ISymbolSupervisor symbolSupervisor, 
			IScaleProvider scaleProvider,
			ITradingEnablementsHolder tradingEnablementsHolder)
		{
			_symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
			_scaleProvider = QUAREVIAUtils.EnsureArgumentNotNull(scaleProvider, "scaleProvider");
			_tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
		}
		#endregion

		#region IPriceFormatter

		public string GetPriceAsNormalized(SymbolId symbolId, double price)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "SymbolId.");

			return getPriceAsNormalizedString(symbolId, price, false);
		}

		public string GetPriceAsPlainText(SymbolId symbolId, double price)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "SymbolId.");

			return getPriceAsNormalizedString(symbolId, price, true);
		}

		public double? GetPriceAsDecimalFromPlain(SymbolId symbolId, string price)
		{
			return getPriceAsDecimal(symbolId, price, true);
		}

		public double? GetPriceAsDecimalFromNormalized(SymbolId symbolId, string price)
		{
			return getPriceAsDecimal(symbolId, price, false);
		}

		public void Dispose()
		{
			// The keys are copied first because RemoveSymbol removes entries from the dictionary,
			// which would break a live enumeration.
			foreach (SymbolId symbolId in new List<SymbolId>(_contractScaleDataMap.Keys))
			{
				RemoveSymbol(symbolId);
			}
		}

		#endregion

		#region Public Methods

		public void AddSymbol(SymbolId symbolId)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "SymbolId.");

			subscribeScaleDataObserver(symbolId);
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "SymbolId.");

			unsubscribeScaleDataObserver(symbolId);
		}

		public void ReplaceSymbol(SymbolId symbolId)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "SymbolId.");

			unsubscribeScaleDataObserver(symbolId);
			// Releasing and then subscribing again creates a fresh observer from the symbol's
			// current specification.
			subscribeScaleDataObserver(symbolId);
		}

		/// <summary>
		/// Resubscribes every symbol the symbol supervisor knows. The enablement check in
		/// subscribeScaleDataObserver drops observers for symbols that are now disabled and creates
		/// them for symbols that are now enabled.
		/// </summary>
		public void OnTradingEnablementChanged()
		{
			IEnumerable<SymbolId> symbolIds = _symbolSupervisor.GetSymbolIds();
			foreach (var symbolId in symbolIds)
			{
				unsubscribeScaleDataObserver(symbolId);
				subscribeScaleDataObserver(symbolId);
			}
		}
		
		#endregion

		#region Private Methods

		private double? getPriceAsDecimal(SymbolId symbolId, string price, bool priceIsPlain)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "SymbolId.");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(price, "price");

			IObserver<ScaleData> cdpScaleData;
			// Verify fails for a symbol that was never added or that has no observer because
			// trading is disabled.
			QUAREVIAUtils.Verify(_contractScaleDataMap.TryGetValue(symbolId, out cdpScaleData), "Failed to get scale data observer for symbol id '{0}'", symbolId);

			// Any status other than Active, missing data or a string that Unformat rejects all
			// give null.
			if (cdpScaleData.GetState().Status == ObserverStatus.Active)
			{
				ScaleData cdpScale = cdpScaleData.GetLast();
				if (cdpScale == null)
				{
					return null;
				}

				double priceDecimal;
				PriceDisplaySpecification spec = priceIsPlain
					? cdpScale.AdaptivePriceDisplaySpecification
					: cdpScale.PriceDisplaySpecification;

				if (_priceFormatter.Unformat(price, cdpScale.Scale, spec, cdpScale.ExpressionInfoClass, out priceDecimal))
				{
					return priceDecimal;
				}
			}

			return null;
		}

		private string getPriceAsNormalizedString(SymbolId symbolId, double price, bool usePlainTextFormat)
		{
			IObserver<ScaleData> cdpScaleData;
			QUAREVIAUtils.Verify(_contractScaleDataMap.TryGetValue(symbolId, out cdpScaleData), "Failed to get scale data for symbol id '{0}'", symbolId);

			// Until scale data arrives, the price displays as an empty string.
			if (cdpScaleData.GetState().Status != ObserverStatus.Active)
			{
				return string.Empty;
			}

			ScaleData cdpScale = cdpScaleData.GetLast();
			if (cdpScale == null)
			{
				return string.Empty;
			}

			return usePlainTextFormat
				? _priceFormatter.FormatToPlainText(price, cdpScale.Scale, cdpScale.AdaptivePriceDisplaySpecification, cdpScale.ExpressionInfoClass)
				: _priceFormatter.Format(price, cdpScale.Scale, cdpScale.PriceDisplaySpecification, cdpScale.ExpressionInfoClass);
		}

		private void subscribeScaleDataObserver(SymbolId symbolId)
		{
			// Without both trading enabled and the symbol enabled, no observer is created, so
			// later format calls for that symbol fail the Verify.
			if (!_tradingEnablementsHolder.IsTradingEnabled || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				return;
			}

			// A duplicate key would make Dictionary.Add throw, so the old observer is released and
			// replaced.
			if (_contractScaleDataMap.ContainsKey(symbolId))
			{
				Log.Error("[TradingSupervisor.subscribeScaleDataObserver] Added symbol for which scale data observer already exists.");
				unsubscribeScaleDataObserver(symbolId);
			}

			SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
			IObserver<ScaleData> cdpScaleData = _scaleProvider.Subscribe(symbolSpecification.AoExpressionId, DataUpdateMode.AutoLastOnly);
			_contractScaleDataMap.Add(symbolId, cdpScaleData);
		}

		private void unsubscribeScaleDataObserver(SymbolId symbolId)
		{
			IObserver<ScaleData> cdpScaleData;
			if (_contractScaleDataMap.TryGetValue(symbolId, out cdpScaleData))
			{
				// Released before removal, so the provider subscription ends together with the map
				// entry.
				cdpScaleData.Release();

				_contractScaleDataMap.Remove(symbolId);
			}
		}

		#endregion		
	}
}
