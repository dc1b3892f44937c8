/*
 * Holds the content of one market data tag response for a single request, or its error. A
 * successful response stores the tag content, with null turned into an empty string so the request
 * still counts as answered. Any other outcome is passed on as an error, using the server's error
 * text first and the transport description second.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    public sealed class MarketDataTagRequest : Request, IMarketDataTagRequest
    {
        public MarketDataTagRequest(int requestId)
            : base(requestId)
        {
        }

        protected override bool IsDataAvailable => _data != null || Error != null;

        public string GetData() => _data;

        public void OnResponse(MarketDataTagResponse response, string errorDescription)
        {
            if (response != null && response.ProcessingResult.ProcessingCode == MetadataRequestProcessingResultCode.Success)
            {
                Log.Info("[MarketDataTagRequest.OnResponse] Success.");
                // A null content becomes an empty string, so a successful reply still makes
                // IsDataAvailable true.
                _data = response.MarketDataTag.Content ?? string.Empty;
                OnResponse();
            }
            else
            {
                // This covers both a null response and a non-success processing code.
                var error = response?.ProcessingResult?.ErrorText ?? errorDescription;
                Log.Error("[MarketDataTagRequest.OnResponse] " + error);
                OnError(error);
            }
        }

        public override string ToString() => new ToStringUtility(typeof(MarketDataTagRequest))
            .AppendBase(base.ToString())
            .ToString();

        private string _data;
    }
}
