/*
 * Translates the market metadata model (instruments, commodities, symbol prefixes, currencies and
 * liquidity bands) into the DotNetComponentsLib info structures, and converts contract type enums
 * in both directions. The int-based CreateInstrumentInfo looks up the related metadata in a
 * MetadataContainer and passes it, with the container's TryGetValue as the instrument resolver, to
 * the main CreateInstrumentInfo. That method chooses commodity-based or instrument-based basic
 * info through ShallUseCommodity, IsFutures and IsOption, then fills in liquidity bands and
 * strategy legs. The nested Params type parses XML contributor adjustment parameters to detect
 * price tick offsets.
 */
namespace QUAREVIA.MetadataProvider
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Serialization;
	using QUAREVIA.Framework.Core.Utility;

	using QUAREVIA.Market.Domain.Data.Metadata.Streaming;
	using QUAREVIA.Market.Domain.Metadata.Instrument;
	using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
	using QUAREVIA.Market.Domain.Metadata.Protocol;
	using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

	public static class MetadataConverter
	{
		/// <summary>
		/// Maps each named library contract type to its CSpecType; contracttype.Undefined and any
		/// other value throw ArgumentOutOfRangeException instead of mapping back to
		/// CSpecType.Undefined.
		/// </summary>
		public static CSpecType Convert(DotNetComponentsLib.contracttype contractType)
		{
			switch (contractType)
			{
				case DotNetComponentsLib.contracttype.Cashes:
					return CSpecType.Cash;
				case DotNetComponentsLib.contracttype.Currencies:
					return CSpecType.Currency;
				case DotNetComponentsLib.contracttype.Futures:
					return CSpecType.Futures;
				case DotNetComponentsLib.contracttype.Options:
					return CSpecType.Option;
				case DotNetComponentsLib.contracttype.Indices:
					return CSpecType.Index;
				case DotNetComponentsLib.contracttype.Reports:
					return CSpecType.Report;
				case DotNetComponentsLib.contracttype.Stocks:
					return CSpecType.Stock;
				case DotNetComponentsLib.contracttype.FixedIncomes:
					return CSpecType.FixedIncome;
				default:
					throw new ArgumentOutOfRangeException("contractType", contractType, "Invalid CSpec type");
			}
		}

		/// <summary>
		/// Reverse mapping that never throws: an unknown CSpecType is logged and becomes
		/// contracttype.Undefined.
		/// </summary>
		public static DotNetComponentsLib.contracttype Convert(CSpecType type)
		{
			switch (type)
			{
				case CSpecType.Undefined:
					return DotNetComponentsLib.contracttype.Undefined;
				case CSpecType.Cash:
					return DotNetComponentsLib.contracttype.Cashes;
				case CSpecType.Currency:
					return DotNetComponentsLib.contracttype.Currencies;
				case CSpecType.Futures:
					return DotNetComponentsLib.contracttype.Futures;
				case CSpecType.Index:
					return DotNetComponentsLib.contracttype.Indices;
				case CSpecType.Option:
					return DotNetComponentsLib.contracttype.Options;
				case CSpecType.Report:
					return DotNetComponentsLib.contracttype.Reports;
				case CSpecType.Stock:
					return DotNetComponentsLib.contracttype.Stocks;
				case CSpecType.FixedIncome:
					return DotNetComponentsLib.contracttype.FixedIncomes;
				default:
					Log.Error("[InstrumentManager.convert] Unexpected CSpecType: {0}.", type);
					return DotNetComponentsLib.contracttype.Undefined;
			}
		}

		public static InstrumentResolutionMode Convert(DotNetComponentsLib.InstrumentInfoRequestMode requestMode)
		{
			// Only IIRM_NeedDerivatives gives Normal resolution; every other request mode falls
			// back to TreeOnly.
			return requestMode == DotNetComponentsLib.InstrumentInfoRequestMode.IIRM_NeedDerivatives
				? InstrumentResolutionMode.Normal
				: InstrumentResolutionMode.TreeOnly;
		}

		/// <summary>
		/// Builds basic info from the commodity and symbol prefix rather than from the instrument,
		/// so every contract of one commodity gets the same name and description; a null
		/// symbolPrefix leaves name and Description null.
		/// </summary>
		public static DotNetComponentsLib.InstrumentBasicInfo ConvertFuturesOrOptions(ICommodityMetadata commodity, PrefixMetadata symbolPrefix)
		{
			var prefix = string.Empty;
			// IsFutures needs a Normal or Synthetic commodity and IsOption needs an Options
			// commodity, so at most one branch applies and Prefix ends up "F", "C" or empty.
			if (IsFutures(commodity))
			{
				prefix = "F";
			}

			if (IsOption(commodity.CommodityType))
			{
				prefix = "C";
			}

			return new DotNetComponentsLib.InstrumentBasicInfo
			{
				name = symbolPrefix?.SymbolPrefix,
				Alias = string.Empty,
				AliasDescription = string.Empty,
				Description = symbolPrefix?.Description,
				CountryCode = commodity.CountryCode,
				Prefix = prefix,
			};
		}

		/// <summary>
		/// Builds basic info from the instrument itself, taking Prefix from its CSpecTypeCode and
		/// the country code from its full name.
		/// </summary>
		public static DotNetComponentsLib.InstrumentBasicInfo ConvertGenericInstrument(IInstrumentMetadata instrument)
		{
			// A mismatch between the full name's first character and CSpecTypeCode is only logged;
			// the result is still built.
			if (instrument.FullName.Substring(0, 1) != instrument.CSpecTypeCode)
			{
				Log.Error("[MetadataConverter.ConvertGenericInstrument] Instrument: {0}, CSpecTypeCode: {1}.", instrument.FullName, instrument.CSpecTypeCode);
			}

			return new DotNetComponentsLib.InstrumentBasicInfo
			{
				name = instrument.DisplayName,
				Alias = instrument.BondAliasName,
				AliasDescription = instrument.BondAliasDescription,
				Description = instrument.Description,
				CountryCode = instrument.FullName.Substring(2, 2),
				Prefix = instrument.CSpecTypeCode,
			};
		}

		public static DotNetComponentsLib.InstrumentInfo CreateInstrumentInfo(
			IInstrumentMetadata instrument,
			ICommodityMetadata commodity,
			PrefixMetadata symbolPrefix,
			ICurrencyMetadata currency,
			LiquidityBandMetadata liquidityBand,
			GetInstrumentFunction tryGetInstrument,
			DotNetComponentsLib.InstrumentInfoRequestParams requestParams)
		{
			// Requests for derivatives are served only for synthetic commodities; the others get
			// an info that carries only the UnexpectedError result.
			if (requestParams.Mode == DotNetComponentsLib.InstrumentInfoRequestMode.IIRM_NeedDerivatives &&
				commodity.CommodityType != TickerPlantCommodityType.Synthetic)
			{        // Instrument tree is supported for synthetic commodities only.
				return CreateInvalidInstrumentInfo(DotNetComponentsLib.InstrumentResolutionResult.UnexpectedError);
			}

			// Futures and option contracts report their commodity-level identity; other
			// instruments report their own.
			var basicInfo = ShallUseCommodity(commodity)
				? ConvertFuturesOrOptions(commodity, symbolPrefix)
				: ConvertGenericInstrument(instrument);

			// The dialect symbol lookup runs twice, once for each dialect field, and a missing
			// dialect leaves both null.
			var info = new DotNetComponentsLib.InstrumentInfo
			{
				BasicInfo = basicInfo,
				Commodity = createCommodityInfo(commodity, currency),
				QuareviaFullName = instrument.FullName,
				QuareviaSymbolPrefix = instrument.QUAREVIASymbolPrefix,
				QuareviaSymbolSuffix = instrument.QUAREVIASymbolSuffix,
				DialectDisplayName = instrument.GetDialectSymbolMetadata(requestParams.DialectCode)?.DisplayName,
				DialectPrefix = instrument.GetDialectSymbolMetadata(requestParams.DialectCode)?.DialectSymbolRoot,
				Description = instrument.Description,
				InstrumentId = instrument.InstrumentId,
				RelativeOrder = instrument.RelativeOrder,
				CSpecType = IsFutures(commodity) ? DotNetComponentsLib.contracttype.Futures : IsOption(commodity.CommodityType) ? DotNetComponentsLib.contracttype.Options : Convert(instrument.CSpecType),
				SymbolPrefixId = instrument.SymbolPrefixId,
				ListId = instrument.ListId,
				TickSize = instrument.CalculatedTickSize,
				PriceScale = instrument.ContractScale,
				HasPriceTickOffset = symbolPrefix.ContributorParameters.Any(hasPriceTickOffset) ||
					instrument.ContributorParameters.Any(hasPriceTickOffset),
				CanTransmit = instrument.CanTransmit,
				ExpirationDateTime = instrument.ExpirationDateTime,
				StrikePrice = (instrument as IOptionInstrumentMetadata)?.StrikePrice ?? 0.0,
				UnderlyingInstrumentId = (instrument as IDerivedInstrumentMetadata)?.UnderlyingInstrumentId ?? 0,
				ResolutionResult = DotNetComponentsLib.InstrumentResolutionResult.Success,
			};

			// A key of 0 means there is no source instrument, so QuareviaSourceFullName stays
			// unset. A key that cannot be found yields an empty string.
			if (instrument.DoubleQuotesFromInstrumentKey != 0)
			{
				// tryGetInstrument resolves the key to an instrument; an unresolved key gives an
				// empty string.
				info.QuareviaSourceFullName = tryGetInstrument(instrument.DoubleQuotesFromInstrumentKey, out var sourceInstrument)
					? sourceInstrument.FullName
					: string.Empty;
			}

			// Without a liquidity band the band id, name and tick arrays keep their defaults.
			if (liquidityBand != null)
			{
				var liquidity = liquidityBand.LiquidityPriceMatrixes;
				info.LiquidityBandId = liquidityBand.LiquidityBandId;
				info.LiquidityBandName = liquidityBand.Name;
				// TickBoundaries and TickSizes come from the same matrix list in the same order,
				// so index i of both arrays describes one band row.
				info.TickBoundaries = liquidity.Select(band => (double)band.BoundaryPrice).ToArray();
				info.TickSizes = liquidity.Select(band => (double)band.TickSize).ToArray();
			}

			if (instrument is IFutureInstrumentMetadata future)
			{
				var legs = future.StrategyLegsList;
				// An unresolved leg becomes an empty string rather than being dropped, so leg
				// symbols and trade ratios stay aligned by index.
				info.StrategyLegSymbols = legs.Select(leg => tryGetInstrument(leg.LegInstrumentId, out var legInstrument) ? legInstrument.FullName : string.Empty).ToArray();
				info.StrategyLegTradeRatios = legs.Select(leg => leg.LegWeight).ToArray();
			}

			return info;

			// True when any Param name in the contributor's AdjustmentParams XML is one of
			// PriceTickOffsetParams; malformed or empty XML parses to no params and gives false.
			bool hasPriceTickOffset(ContributorParameter contributorParameter)
				=> Params.Deserialize(contributorParameter.AdjustmentParams).List.Any(param => PriceTickOffsetParams.Contains(param.Name));
		}

		/// <summary>
		/// Entry point by id: instrument, commodity and symbol prefix are fetched by indexer, while
		/// currency and liquidity band use TryGetValue and become null when absent.
		/// </summary>
		public static DotNetComponentsLib.InstrumentInfo CreateInstrumentInfo(
			int instrumentId,
			MetadataContainer metadata,
			DotNetComponentsLib.InstrumentInfoRequestParams requestParams)
		{
			IInstrumentMetadata instrument = metadata.Instruments[instrumentId];
			ICommodityMetadata commodity = metadata.Commodities[instrument.CommodityId];
			PrefixMetadata symbolPrefix = metadata.PrefixMetadatas[instrument.SymbolPrefixId];
			metadata.Currencies.TryGetValue(commodity.CurrencyId, out var currency);

			// short.MinValue marks an instrument without its own liquidity band, so the
			// commodity's band is used instead.
			var liquidityBandId = instrument.LiquidityBandId == short.MinValue
				? commodity.LiquidityBandId
				: instrument.LiquidityBandId;
			metadata.LiquidityBands.TryGetValue(liquidityBandId, out var liquidityBand);

			// The container's Instruments.TryGetValue is passed as the GetInstrumentFunction used
			// to resolve source and leg instruments.
			return CreateInstrumentInfo(instrument, commodity, symbolPrefix, currency, liquidityBand, metadata.Instruments.TryGetValue, requestParams);
		}

		/// <summary>
		/// Every field except ResolutionResult keeps its default value.
		/// </summary>
		public static DotNetComponentsLib.InstrumentInfo CreateInvalidInstrumentInfo(DotNetComponentsLib.InstrumentResolutionResult resolutionResult)
		{
			return new DotNetComponentsLib.InstrumentInfo
			{
				ResolutionResult = resolutionResult,
			};
		}
		
		/// <summary>
		/// Collects dates, deliverable bonds and strategy legs only for futures instruments; other
		/// instruments get DateTime.MinValue dates and empty arrays, and both sequences are
		/// ignored.
		/// </summary>
		public static DotNetComponentsLib.FuturesContractInfo CreateFuturesContractInfo(
			IInstrumentMetadata instrumentMetadata,
			IEnumerable<KeyValuePair<IInstrumentMetadata, int>> deliverableBondAndExchanges,
			IEnumerable<KeyValuePair<StrategyMetadata, IInstrumentMetadata>> strategyLegs)
		{
			var expirationDate = DateTime.MinValue;
			var firstNoticeDate = DateTime.MinValue;
			var deliverableBondSymbols = new List<string>();
			var deliverableBondExchanges = new List<int>();
			var strategyLegSymbols = new List<string>();
			var strategyLegWeights = new List<decimal>();

			if (instrumentMetadata is IFutureInstrumentMetadata future)
			{
				expirationDate = future.ExpirationDate;
				firstNoticeDate = future.FirstNoticeDate;

				// Each pair holds a bond instrument and its exchange id; splitting them into two
				// lists keeps symbols and exchange ids aligned by index.
				foreach (var element in deliverableBondAndExchanges)
				{
					deliverableBondSymbols.Add(element.Key.FullName);
					deliverableBondExchanges.Add(element.Value);
				}

				// Here the key supplies the leg weight and the value the leg instrument, the
				// reverse of the bond pairs.
				foreach (var element in strategyLegs)
				{
					strategyLegSymbols.Add(element.Value.FullName);
					strategyLegWeights.Add(element.Key.LegWeight);
				}
			}

			var info = new DotNetComponentsLib.FuturesContractInfo()
			{
				ExpirationDate = expirationDate,
				FirstNoticeDate = firstNoticeDate,
				HasDerivatives = instrumentMetadata.DerivedInstrumentsCount.HasValue && instrumentMetadata.DerivedInstrumentsCount.Value > 0,
				DeliverableBondFullSymbols = deliverableBondSymbols.ToArray(),
				DeliverableBondExchageIds = deliverableBondExchanges.ToArray(),
				StrategyLegSymbols = strategyLegSymbols.ToArray(),
				StrategyLegTradeRatios = strategyLegWeights.ToArray(),
				ResolutionResult = DotNetComponentsLib.InstrumentResolutionResult.Success
		   };

			return info;
		}

		/// <summary>
		/// Unlike CreateFuturesContractInfo, the symbol and ratio arrays are left unset rather than
		/// empty.
		/// </summary>
		public static DotNetComponentsLib.FuturesContractInfo CreateInvalidFuturesContracInfo(DotNetComponentsLib.InstrumentResolutionResult resolutionResult)
		{
			return new DotNetComponentsLib.FuturesContractInfo()
			{
				ExpirationDate = DateTime.MinValue,
				FirstNoticeDate = DateTime.MinValue,
				HasDerivatives = false,
				ResolutionResult = resolutionResult,
			};
		}

		/// <summary>
		/// Decides by instrument type and, unlike the commodity overload, also treats strategies as
		/// commodity-based.
		/// </summary>
		public static bool ShallUseCommodity(IInstrumentMetadata instrument)
		{
			return instrument.InstrumentType == InstrumentType.Futures ||
				instrument.InstrumentType == InstrumentType.Options ||
				instrument.InstrumentType == InstrumentType.Strategy;
		}

		public static bool ShallUseCommodity(ICommodityMetadata commodity)
		{
			return IsFutures(commodity) || IsOption(commodity.CommodityType);
		}

		public static bool ShallUseCommodity(CSpecType cSpecType)
		{
			return cSpecType == CSpecType.Futures || cSpecType == CSpecType.Option;
		}

		/// <summary>
		/// A Normal or Synthetic commodity counts as futures only when it has at least one futures
		/// instrument; a null count is treated as none.
		/// </summary>
		public static bool IsFutures(ICommodityMetadata commodity)
		{
			var count = commodity.InstrumentsCountOfType(InstrumentType.Futures);
			return isFutures(commodity.CommodityType) &&
				count.HasValue && count.Value > 0;
		}

		public static bool IsOption(TickerPlantCommodityType commodityType)
		{
			return commodityType == TickerPlantCommodityType.Options;
		}

		private static bool isFutures(TickerPlantCommodityType commodityType)
		{
			return commodityType == TickerPlantCommodityType.Normal || commodityType == TickerPlantCommodityType.Synthetic;
		}

		/// <summary>
		/// Names are matched with the default case-sensitive string comparer.
		/// </summary>
		private static readonly HashSet<string> PriceTickOffsetParams = new HashSet<string>
		{
			"PriceTickOffset",
			"AskPriceTickOffset",
			"BidPriceTickOffset",
		};

		private static DotNetComponentsLib.CommodityInfo createCommodityInfo(ICommodityMetadata commodity, ICurrencyMetadata currency)
		{
			return new DotNetComponentsLib.CommodityInfo
			{
				ContractSize = commodity.ContractSize,
				currency = currency?.CurrencyName ?? string.Empty,
				LimitMove = commodity.LimitMove,
				Note = commodity.Note,
				QuotedIn = commodity.QuotedIn,
				ExchangeId = commodity.ExchangeId,
				LookupExchangeId = commodity.LegacyLookupExchangeId,
				InitialMargin = commodity.InitialMargin,
				MaintenanceMargin = commodity.MaintenanceMargin,
				MinTickSize = commodity.MinTickSize,
				TickValue = commodity.TickValue,
				FractionalVolumeScaleExponent = commodity.FractionalVolumeScaleExponent,
				OptionStyle = commodity.OptionStyle,
			};
		}

		[Serializable]
		public class Params
		{
			/// <summary>
			/// Never throws: null, empty or unparsable XML, such as text without a Params root,
			/// returns the shared empty instance, and parse errors are logged.
			/// </summary>
			public static Params Deserialize(string xml)
			{
				try
				{
					if (!string.IsNullOrEmpty(xml))
					{
						using (TextReader reader = new StringReader(xml))
						{
							return (Params)_serializer.Deserialize(reader);
						}
					}
				}
				catch (Exception e)
				{
					Log.Error(e, "Deserialize '{0}'", xml);
				}

				return _empty;
			}

			/// <summary>
			/// Each entry is a repeated Param element directly under the Params root with no
			/// wrapper, as in &lt;Params&gt;&lt;Param name="PriceTickOffset"
			/// value="1"/&gt;&lt;/Params&gt;.
			/// </summary>
			[XmlElement("Param")]
			public Param[] List = _emptyList;

			private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(Params));
			/// <summary>
			/// Must stay declared before _empty: static fields initialise in textual order, and
			/// _empty's List initialiser reads _emptyList, so swapping them would give _empty a
			/// null List.
			/// </summary>
			private static readonly Param[] _emptyList = new Param[0];
			/// <summary>
			/// One instance is returned for every failed or empty parse, so callers must not modify
			/// its List.
			/// </summary>
			private static readonly Params _empty = new Params();

			[Serializable]
			public class Param
			{
				[XmlAttribute("name")]
				public string Name;

				[XmlAttribute("value")]
				public string Value;
			}
		}
	}
}
