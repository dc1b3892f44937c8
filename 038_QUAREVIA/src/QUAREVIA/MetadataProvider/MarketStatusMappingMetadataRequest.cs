/*
 * Turns headend-source market status mapping records into MarketStatusMappingMetadata objects and
 * hands them to callers as packed data. OnResponse converts every record into an array and marks
 * the request answered, and GetData packs that array. Availability depends only on the array
 * having been set, since this class has no error path of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    public sealed class MarketStatusMappingMetadataRequest : Request, IMarketStatusMappingMetadataRequest
    {
        public MarketStatusMappingMetadataRequest(int requestId)
            : base(requestId)
        {
        }

        /// <summary>
        /// Only a response sets this, so an empty input still counts as available data, with a
        /// count of zero.
        /// </summary>
        protected override bool IsDataAvailable => _data != null;

        public IntPtr GetData(out int count) => PackData(_data, out count);

        public void OnResponse(IEnumerable<HeSrcMarketStatusMappingMetadata> data)
        {
            // A null sequence is rejected before anything is stored, so _data is left unset.
            QUAREVIAUtils.VerifyArgumentNotNull(data, nameof(data));

            _data = (from item in data
                     select convert(item)).ToArray();

            OnResponse();
        }

        public override string ToString() => new ToStringUtility(typeof(MarketStatusMappingMetadataRequest))
            .AppendBase(base.ToString())
            .ToString();

        /// <summary>
        /// Copies the five mapping fields one to one; no values are transformed or checked.
        /// </summary>
        private static MarketStatusMappingMetadata convert(HeSrcMarketStatusMappingMetadata item) => new()
        {
            HeadendSourceId = item.HeadendSourceId,
            MarketStatusLevel = item.MarketStatusLevel,
            MarketStatusLevelName = item.MarketStatusLevelName,
            MarketStatusValue = item.MarketStatusValue,
            MarketStatusText = item.MarketStatusText,
        };

        private MarketStatusMappingMetadata[] _data;
    }
}
