/*
 * Tracks the resolution of a list of proposed symbols and keeps one result item for each input
 * position. The constructor maps each symbol to every position where it occurs and marks all
 * positions pending. Update then fills all positions of each answered symbol and clears them from
 * pending. Ready, GetPendingSymbols and Data report progress and results, and unresolved positions
 * hold a default TOutput.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using DotNetComponentsLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.MetadataProvider
{
    internal sealed class SymbolResolutionRequestState<TOutput> where TOutput : struct
    {
        /// <summary>
        /// Result for one proposed symbol: the resolved instrument, the response flags and the
        /// output data. The single-argument constructor builds the placeholder for an unresolved
        /// position, with no instrument and default data.
        /// </summary>
        public class Item
        {
            public readonly string ProposedSymbol;
            public readonly IInstrumentMetadata Instrument;
            public readonly ResolutionResponseFlags ResponseFlags;
            public readonly TOutput Data;

            public Item(string proposedSymbol)
                : this(proposedSymbol, new TOutput())
            {
            }

            public Item(string proposedSymbol, TOutput data)
            {
                ProposedSymbol = proposedSymbol;
                Data = data;
            }

            public Item(string proposedSymbol, IInstrumentMetadata instrument, TOutput data,
                ResolutionResponseFlags responseFlags = ResolutionResponseFlags.None)
            {
                ProposedSymbol = proposedSymbol;
                Instrument = instrument;
                Data = data;
                ResponseFlags = responseFlags;
            }

            /// <summary>
            /// Applies only when ResponseFlags contains the continuous-by-relative-order flag. It
            /// returns true if the new instrument's relative order differs, or if both instruments
            /// are futures and their most-active flags differ; otherwise it returns false.
            /// </summary>
            public bool NeedFollowUpRequest(IInstrumentMetadata newInstrument)
            {
                if ((ResponseFlags & ResolutionResponseFlags.ContinuousResultOnResolutionByRelativeOrder) == 0)
                {
                    return false;
                }

                if (newInstrument.RelativeOrder != Instrument.RelativeOrder)
                {
                    return true;
                }

                var futureInstrument = newInstrument as IFutureInstrumentMetadata;
                if (futureInstrument != null)
                {
                    var mostActiveFutureInstrument = Instrument as IFutureInstrumentMetadata;
                    if (mostActiveFutureInstrument != null &&
                        futureInstrument.IsMostActive != mostActiveFutureInstrument.IsMostActive)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// A null or empty symbols array throws. Example: ["A","B","A"] maps A to positions 0 and 2
        /// and B to position 1, with pending {0,1,2}.
        /// </summary>
        public SymbolResolutionRequestState(string[] symbols, InstrumentInfoRequestParams requestParams)
        {
            symbols.VerifyArgumentNotNull(nameof(symbols));
            QUAREVIAUtils.VerifyArgument(symbols.Length != 0, $"Cannot create request without symbols");

            Params = requestParams;
            _requestItems = symbols.Select(symbol => new Item(symbol)).ToList();

            _proposedSymbolToIndicesMap = new Dictionary<string, List<int>>(symbols.Length);
            _pendingSymbolIndices = new HashSet<int>();

            for (int i = 0; i < symbols.Length; i++)
            {
                getOrCreateValue(_proposedSymbolToIndicesMap, symbols[i]).Add(i);
                _pendingSymbolIndices.Add(i);
            }
        }       
        /// <summary>
        /// Summarises the symbols and request parameters for logging.
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(GetType())
                .Append(nameof(Symbols), Symbols)
                .Append(nameof(Params.Type), Params.Type)
                .Append(nameof(Params.Mode), Params.Mode)
                .Append("Dialect", Params.DialectCode)
                .Append("Countries", Params.PreferredCountries)
                .Append("Types", Params.PreferredTypes)
                .Append("Dead", Params.ResolveDeadInstrument)
                .Append("Updates", Params.NeedUpdates)
                .ToString();
        }

        /// <summary>
        /// Each item overwrites every position of its proposed symbol. Continuing the example, an
        /// item for A fills positions 0 and 2 and leaves pending {1}. An item for a symbol that was
        /// not requested is logged and skipped, and the loop continues. An item for a position that
        /// is already resolved overwrites it again.
        /// </summary>
        public void Update(IEnumerable<Item> symbolOutputInfos)
        {
            symbolOutputInfos.VerifyArgumentNotNull(nameof(symbolOutputInfos));
            foreach (Item outputInfo in symbolOutputInfos)
            {
                try
                {
                    foreach (int instrumentIndex in getInstrumentIndices(outputInfo.ProposedSymbol))
                    {
                        _requestItems[instrumentIndex] = outputInfo;
                        _pendingSymbolIndices.Remove(instrumentIndex);
                    }
                }
                catch (ArgumentException e)
                {
                    Log.Warn(e, $"[{nameof(SymbolResolutionRequestState<TOutput>)}.{nameof(Update)}] Unexpected response.");
                }
            }
        }

        /// <summary>
        /// Returns the proposed symbol of each unresolved position, so a duplicated symbol appears
        /// once per pending position. The order follows HashSet enumeration, which is not
        /// guaranteed to match input order.
        /// </summary>
        public string[] GetPendingSymbols()
        {
            var symbols = new List<string>(_pendingSymbolIndices.Count);
            foreach (var symbolIndex in _pendingSymbolIndices)
            {
                symbols.Add(_requestItems[symbolIndex].ProposedSymbol);
            }
            return symbols.ToArray();
        }

        /// <summary>
        /// Gets the list of symbols.
        /// </summary>
        public IEnumerable<string> Symbols => _requestItems.Select(item => item.ProposedSymbol).ToList();

        /// <summary>
        /// Gets data which is updated after explicit call to <see cref="Update"/> method;
        /// </summary>
        public TOutput[] Data => _requestItems.Select(item => item.Data).ToArray();

        /// <summary>
        /// Gets complete list of all updated items (they're not nulls)
        /// </summary>
        public IEnumerable<Item> Items => _requestItems;

        /// <summary>
        /// Gets whether all data is updated or not.
        /// </summary>
        public bool Ready => _pendingSymbolIndices.Count == 0;

        /// <summary>
        /// Gets the request parameters that are used for symbols resolution.
        /// </summary>
        public InstrumentInfoRequestParams Params { get; private set; }

        /// <summary>
        /// Throws ArgumentException for a symbol that was not requested, and Update catches it. The
        /// lookup uses the default string comparer, so it is case-sensitive.
        /// </summary>
        private IEnumerable<int> getInstrumentIndices(string instrument)
        {
            List<int> instrumentIndices;
            if (_proposedSymbolToIndicesMap.TryGetValue(instrument, out instrumentIndices))
            {
                return instrumentIndices;
            }
            else
            {
                throw new ArgumentException($"Requested instruments don't include {instrument}.");
            }
        }

        /// <summary>
        /// Returns the existing value, or adds a new one and returns it, so a repeated symbol
        /// appends to the same index list.
        /// </summary>
        private static TValue getOrCreateValue<TKey, TValue>(IDictionary<TKey, TValue> container, TKey key) where TValue : new()
        {
            TValue result;
            if (!container.TryGetValue(key, out result))
            {
                result = new TValue();
                container.Add(key, result);
            }
            return result;
        }

        /// <summary>
        /// Holds one entry for each input symbol, in input order. After construction, entries are
        /// only replaced, never added or removed.
        /// </summary>
        private readonly List<Item> _requestItems;
        private readonly IDictionary<string, List<int>> _proposedSymbolToIndicesMap;
        /// <summary>
        /// Holds the positions still waiting for a result; Ready is true when this set is empty.
        /// </summary>
        private readonly HashSet<int> _pendingSymbolIndices;
    }
}
