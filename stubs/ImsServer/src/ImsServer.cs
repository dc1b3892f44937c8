// Stand-in for the IMS (instrument metadata server): the client's unicaster connects to it over TCP
// and it answers the metadata requests from its data file.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using QUAREVIA.Framework.Core.MessageProcessor;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Communication;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;
using QUAREVIA.Metadata.Domain.Metadata.Instrument;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.ImsServer
{
    /// <summary>
    /// Listens on 127.0.0.1 and answers, from its <see cref="ImsData"/>, instrument resolution
    /// (by symbol or full name), instrument lists by symbol prefix, symbol searches (symbol or
    /// description containing the search text) and the exchange list (metadata requests without
    /// items). Other requests get no answer. Messages are framed
    /// as the client's unicast channel frames them and carried in <see cref="MessageEnvelope"/>s.
    /// </summary>
    public sealed class ImsServer : IDisposable
    {
        private readonly ImsData _data;
        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private readonly object _syncRoot = new object();

        /// <summary>Creates the server of the data file <paramref name="dataFileName"/> on <paramref name="port"/> (0: any free port).</summary>
        public ImsServer(string dataFileName, int port)
        {
            MessageRegistrator.RegisterMessages();
            _data = new ImsData(dataFileName);
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The port the server listens on.</summary>
        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>Starts listening.</summary>
        public void Start()
        {
            _listener.Start();
            startThread(accept);
            Log.Info("[ImsServer.Start] Listening on port {0}.", Port);
        }

        /// <summary>Stops listening and closes the connections.</summary>
        public void Dispose()
        {
            _listener.Stop();
            lock (_syncRoot)
            {
                _clients.ForEach(client => client.Close());
                _clients.Clear();
            }
        }

        private void accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    lock (_syncRoot)
                    {
                        _clients.Add(client);
                    }

                    startThread(() => serve(client));
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                Log.Debug("[ImsServer.accept] Stopped: {0}", ex.Message);
            }
        }

        private void serve(TcpClient client)
        {
            try
            {
                Stream stream = client.GetStream();
                var header = new byte[5];
                while (readExactly(stream, header))
                {
                    var message = new byte[BitConverter.ToInt32(header, 0)];
                    if (!readExactly(stream, message))
                    {
                        break;
                    }

                    MessageEnvelope answer = answerRequest(MessageEnvelope.FromBytes(message));
                    if (answer != null)
                    {
                        byte[] bytes = answer.ToBytes();
                        var frame = new byte[bytes.Length + 5];
                        BitConverter.GetBytes(bytes.Length).CopyTo(frame, 0);
                        frame[4] = header[4];
                        bytes.CopyTo(frame, 5);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
                Log.Debug("[ImsServer.serve] Connection closed: {0}", ex.Message);
            }
            finally
            {
                client.Close();
            }
        }

        private MessageEnvelope answerRequest(MessageEnvelope request)
        {
            Log.Info("[ImsServer.answerRequest] {0}", request);
            if (request.Kind != MessageEnvelope.REQUEST)
            {
                return null;
            }

            var resolution = request.Data as BatchInstrumentResolutionRequest;
            if (resolution != null)
            {
                return MessageEnvelope.FromResponse(new Response<BatchInstrumentResolutionResponse>(request, resolve(resolution)));
            }

            var list = request.Data as InstrumentListRequest;
            if (list != null)
            {
                return MessageEnvelope.FromResponse(new Response<InstrumentListResponse>(request, listInstruments(list)));
            }

            var search = request.Data as SymbolSearchRequest;
            if (search != null)
            {
                return MessageEnvelope.FromResponse(new Response<SymbolSearchResponse>(request, searchSymbols(search)));
            }

            var conditions = request.Data as SearchConditionsRequest;
            if (conditions != null)
            {
                return MessageEnvelope.FromResponse(new Response<SearchConditionsResponse>(request, searchConditions(conditions)));
            }

            var metadata = request.Data as MetadataRequest;
            if (metadata != null && metadata.MetadataType == MetadataType.NoMetadata)
            {
                return MessageEnvelope.FromResponse(new Response<MetadataResponse>(request, exchanges(metadata)));
            }

            Log.Warn("[ImsServer.answerRequest] {0} is not served.", request.Data.GetType().Name);
            return null;
        }

        private BatchInstrumentResolutionResponse resolve(BatchInstrumentResolutionRequest request)
        {
            var metadata = new MetadataContainer();
            var items = new List<ResolutionResponseItem>();
            foreach (ResolutionRequestItem item in request.ResolutionItems)
            {
                FutureInstrumentMetadata instrument = _data.Instruments.FirstOrDefault(candidate =>
                    string.Equals(candidate.DisplayName, item.ProposedSymbol, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(candidate.FullName, item.ProposedSymbol, StringComparison.OrdinalIgnoreCase));
                if (instrument == null)
                {
                    items.Add(new ResolutionResponseItem(item, InstrumentResolutionErrorLevel.InvalidSymbol, SubscriptionErrorLevel.None, 0, item.DialectCode, ResolutionResponseFlags.None));
                    continue;
                }

                addInstrument(metadata, instrument);
                items.Add(new ResolutionResponseItem(item, InstrumentResolutionErrorLevel.None, SubscriptionErrorLevel.None, instrument.InstrumentId, item.DialectCode, ResolutionResponseFlags.None));
            }

            return new BatchInstrumentResolutionResponse(metadata, 1, 1, items);
        }

        private InstrumentListResponse listInstruments(InstrumentListRequest request)
        {
            PrefixMetadata prefix = _data.Prefixes.FirstOrDefault(candidate =>
                string.Equals(candidate.SymbolPrefix, request.Prefix, StringComparison.OrdinalIgnoreCase) &&
                (string.IsNullOrEmpty(request.CountryCode) || string.Equals(candidate.QUAREVIACountryCode, request.CountryCode, StringComparison.OrdinalIgnoreCase)));
            var metadata = new MetadataContainer();
            if (prefix == null)
            {
                return new InstrumentListResponse(0, new int[0], metadata,
                    new MetadataRequestProcessingResult(MetadataRequestProcessingResultCode.Success, string.Format("Unknown symbol prefix '{0}'.", request.Prefix)));
            }

            List<FutureInstrumentMetadata> instruments = request.ActionType == RequestActionType.Unsubscribe
                || (request.InstrumentListType & InstrumentListType.Futures) == 0
                ? new List<FutureInstrumentMetadata>()
                : _data.Instruments.Where(instrument => instrument.SymbolPrefixId == prefix.SymbolPrefixKey).ToList();
            instruments.ForEach(instrument => addInstrument(metadata, instrument));
            return new InstrumentListResponse(prefix.SymbolPrefixKey, instruments.Select(instrument => instrument.InstrumentId), metadata,
                new MetadataRequestProcessingResult(MetadataRequestProcessingResultCode.Success, null));
        }

        private SymbolSearchResponse searchSymbols(SymbolSearchRequest request)
        {
            string text = request.SearchTerm ?? string.Empty;
            var columns = new[]
            {
                new SymbolPropertyMetadata("Symbol", FieldType.String, "Symbol", 80, true, true),
                new SymbolPropertyMetadata("Description", FieldType.String, "Description", 200, true, false),
                new SymbolPropertyMetadata("ExchangeName", FieldType.String, "Exchange", 80, true, false),
                new SymbolPropertyMetadata("QUAREVIASymbolName", FieldType.String, "Full Symbol", 100, false, false),
                new SymbolPropertyMetadata("ExchangeKey", FieldType.Integer, "Exchange", 40, false, false),
            };
            IEnumerable<object[]> rows = _data.Instruments
                .Where(instrument => instrument.DisplayName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                    || instrument.Description.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(instrument =>
                {
                    int exchangeId = _data.Commodities.Single(commodity => commodity.CommodityId == instrument.CommodityId).ExchangeId;
                    string exchangeName;
                    _data.ExchangeNames.TryGetValue(exchangeId, out exchangeName);
                    return new object[] { instrument.DisplayName, instrument.Description, exchangeName ?? string.Empty, instrument.FullName, exchangeId };
                });
            return new SymbolSearchResponse(SymbolSearchStatus.Success, null, columns, rows.ToList(), new int[0]);
        }

        /// <summary>
        /// The categories (unless the client's are as new as the data file), the filters, and the
        /// search rules: at least one character, no special characters.
        /// </summary>
        private SearchConditionsResponse searchConditions(SearchConditionsRequest request)
        {
            bool upToDate = request.CategoriesModificationUtcTimestamp >= _data.ModificationTime;
            return new SearchConditionsResponse(_data.ModificationTime, upToDate ? null : _data.Categories, _data.Filters, 1, string.Empty);
        }

        /// <summary>
        /// The exchanges (all, or the one the request names), each supporting futures when the data
        /// file has futures on it, in one chunk.
        /// </summary>
        private MetadataResponse exchanges(MetadataRequest request)
        {
            var metadata = new MetadataContainer();
            foreach (KeyValuePair<int, string> exchange in _data.ExchangeNames.Where(candidate => request.ExchangeId == 0 || candidate.Key == request.ExchangeId))
            {
                bool hasFutures = _data.Instruments.Any(instrument =>
                    _data.Commodities.Single(commodity => commodity.CommodityId == instrument.CommodityId).ExchangeId == exchange.Key);
                metadata.Exchanges[exchange.Key] = new ExchangeMetadata
                {
                    ExchangeId = exchange.Key,
                    Name = exchange.Value,
                    SupportedCSpecTypes = hasFutures ? SupportedCSpecType.Futures : SupportedCSpecType.None,
                };
            }

            return new MetadataResponse(metadata, 1, 1, new MetadataRequestProcessingResult(MetadataRequestProcessingResultCode.Success, null));
        }

        private void addInstrument(MetadataContainer metadata, FutureInstrumentMetadata instrument)
        {
            metadata.Instruments[instrument.InstrumentId] = instrument;
            metadata.Commodities[instrument.CommodityId] = _data.Commodities.Single(commodity => commodity.CommodityId == instrument.CommodityId);
            metadata.PrefixMetadatas[instrument.SymbolPrefixId] = _data.Prefixes.Single(prefix => prefix.SymbolPrefixKey == instrument.SymbolPrefixId);
        }

        private static bool readExactly(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int count = stream.Read(buffer, offset, buffer.Length - offset);
                if (count == 0)
                {
                    return false;
                }

                offset += count;
            }

            return true;
        }

        private static void startThread(ThreadStart start)
        {
            new Thread(start) { IsBackground = true }.Start();
        }
    }
}
