using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// How the server processed a metadata request: a code, and the error text of a failure.
    /// </summary>
    public sealed class MetadataRequestProcessingResult
    {
        /// <summary>
        /// Creates the result.
        /// </summary>
        public MetadataRequestProcessingResult(MetadataRequestProcessingResultCode processingCode, string errorText)
        {
            ProcessingCode = processingCode;
            ErrorText = errorText;
        }

        /// <summary>Gets the outcome code.</summary>
        public MetadataRequestProcessingResultCode ProcessingCode { get; private set; }

        /// <summary>Gets the error text; null or empty when the request succeeded.</summary>
        public string ErrorText { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.IsNullOrEmpty(ErrorText) ? ProcessingCode.ToString() : ProcessingCode + ": " + ErrorText;
        }

        internal static void Write(IBitWriter archive, MetadataRequestProcessingResult result)
        {
            archive.WriteBool(result != null);
            if (result != null)
            {
                archive.WriteByte((byte)result.ProcessingCode);
                archive.WriteNullableString(result.ErrorText);
            }
        }

        internal static MetadataRequestProcessingResult Read(IBitReader archive)
        {
            if (!archive.ReadBool())
            {
                return null;
            }

            var code = (MetadataRequestProcessingResultCode)archive.ReadByte();
            return new MetadataRequestProcessingResult(code, archive.ReadNullableString());
        }
    }
}
