/*
 * Holds one dialect metadata request and completes it from a MetadataResponse. The entry matching
 * the requested dialect code is looked up and copied into a DotNetComponentsLib structure. The
 * request fails if the response, its metadata, its dialect map or the matching entry is missing.
 */
using System;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.MetadataProvider
{
    public sealed class DialectMetadataRequest : Request, DotNetComponentsLib.IDialectMetadataRequest
    {
        private byte _dialectCode;
        /// <summary>
        /// Nullable, so that having no value yet doubles as the data-available flag.
        /// </summary>
        private DotNetComponentsLib.DialectMetadata? _dialectMetadata;

        public DialectMetadataRequest(int requestId, byte dialectCode)
            : base(requestId)
        {
            _dialectCode = dialectCode;
        }

        protected override bool IsDataAvailable
        {
            get { return _dialectMetadata != null; }
        }

        public DotNetComponentsLib.DialectMetadata GetData()
        {
            // Returns the default (empty) structure if called before a successful response.
            return _dialectMetadata.GetValueOrDefault();
        }

        public void OnResponse(MetadataResponse response, String error)
        {
            if (response == null)
            {
                // A failed call with no error text still gets a non-empty message, so the request
                // never fails silently.
                OnError(String.IsNullOrEmpty(error) ? "DialectMetadataRequest failed" : error);
            }
            else if (response.Metadata == null || response.Metadata.DialectMetadatas == null)
            {
                OnError("Null DialectMetadatas received.");
            }
            else
            {
                QUAREVIA.Market.Domain.Metadata.Instrument.DialectMetadata dialectMetadata;

                // A missing key and a null entry are both treated as no metadata for this dialect.
                if (response.Metadata.DialectMetadatas.TryGetValue(_dialectCode, out dialectMetadata) && dialectMetadata != null)
                {
                    Log.Info("[DialectMetadataRequest.OnResponse] '" + dialectMetadata.Name + "'");

                    // The received time is recorded only on success. The error paths go through
                    // OnError without setting it.
                    SetResponseReceivedTime();

                    _dialectMetadata = new DotNetComponentsLib.DialectMetadata()
                    {
                        DialectCode = dialectMetadata.DialectId,
                        FallbackToQUAREVIADialect = dialectMetadata.FallbackToQUAREVIADialect,
                        RegularExpression = dialectMetadata.RegularExpression,
                    };

                    OnResponse();
                }
                else
                {
                    OnError(String.Format("No metadata returned for dialect {0}.", _dialectCode));
                }
            }
        }
    }
}
