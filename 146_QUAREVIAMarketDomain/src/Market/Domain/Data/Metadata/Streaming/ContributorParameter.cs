using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Data.Metadata.Streaming
{
    /// <summary>
    /// Parameters a contributor applies to an instrument's quotes: an XML document
    /// <c>&lt;Params&gt;&lt;Param name="..." value="..."/&gt;&lt;/Params&gt;</c>, e.g. price tick offsets.
    /// </summary>
    public sealed class ContributorParameter
    {
        private readonly int _contributorId;
        private readonly string _adjustmentParams;

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        public ContributorParameter(int contributorId, string adjustmentParams)
        {
            _contributorId = contributorId;
            _adjustmentParams = adjustmentParams;
        }

        /// <summary>Gets the contributor id.</summary>
        public int ContributorId
        {
            get { return _contributorId; }
        }

        /// <summary>Gets the parameters XML.</summary>
        public string AdjustmentParams
        {
            get { return _adjustmentParams; }
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteInt32(_contributorId);
            archive.WriteNullableString(_adjustmentParams);
        }

        internal static ContributorParameter Read(IBitReader archive)
        {
            int contributorId = archive.ReadInt32();
            return new ContributorParameter(contributorId, archive.ReadNullableString());
        }
    }
}
