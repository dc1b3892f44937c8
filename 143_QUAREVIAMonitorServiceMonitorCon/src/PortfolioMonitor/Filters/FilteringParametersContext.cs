/*
 * Binds a set of visual parameters to a filter id and persists them through a versioned bit
 * archive. Identity, equality and hashing depend only on the filter id, while the captions stay
 * empty unless they are read from an archive. Apply merges incoming parameters into the held
 * instance, and preview mode is refused in both Apply and GetParameters.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters
{
    /// <summary>
    /// Class represents a filtering visual context.
    /// </summary>
    public sealed class FilteringParametersContext : IMonitorVisualParametersContext
    {
        #region Fields
        /// <summary>
        /// Written first by Serialize and checked first by Deserialize; 0 is the only version that
        /// can be read.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0x0;
        #endregion

        #region Ctor

        /// <summary>
        /// Creates an instance of <see cref="FilteringParametersContext"/>.
        /// </summary>
        /// <param name="filterId">A filter id.</param>
        /// <param name="parameters">Parameters associated with the filter content in the portfolio monitor.</param>
        public FilteringParametersContext(Guid filterId, VisualParameters parameters)
        {
            // An empty Guid is rejected because the id is the context's entire identity.
            QUAREVIAUtils.VerifyArgument(Guid.Empty != filterId, "Provided filter id is empty.");
            Parameters = parameters.EnsureArgumentNotNull("parameters");

            FilterId = filterId;
            // Captions start empty, so serializing a newly built context writes two empty strings.
            LongCaption = string.Empty;
            ShortCaption = string.Empty;
        }

        /// <summary>
        /// Creates an instance of <see cref="FilteringParametersContext"/> from serialized data.
        /// </summary>
        /// <param name="archive">Archive object.</param> 
        public FilteringParametersContext(IBitReader archive)
        {
            // Parameters must exist before Deserialize is called, because version-0 reading fills
            // this instance in place.
            Parameters = new VisualParameters();
            Deserialize(archive);
        }

        #endregion

        #region IMonitorVisualParametersContext members

        public Guid FilterId
        {
            get; private set;
        }
        #endregion

        #region IVisualParametersContext members

        public string LongCaption
        {
            get; private set;
        }

        public string ShortCaption
        {
            get; private set;
        }

        public VisualParameters Parameters
        {
            get; private set;
        }

        public VisualParameters DefaultParameters { get; private set; }

        public void Apply(VisualParameters sourceParameters, bool isPreviewMode)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(sourceParameters, "parameters");
            QUAREVIAUtils.VerifyArgument(!isPreviewMode, "Preview mode is not supported.");

            // Merges into the existing Parameters object; the Parameters reference itself is not
            // replaced.
            VisualParameters.MergeParameters(sourceParameters, Parameters);
        }

        public VisualParameters GetParameters(bool isPreviewMode)
        {
            // Preview mode is not supported.
            if (isPreviewMode)
                return null;
            
            return Parameters;
        }

        #endregion

        #region IArchiveSerializable members

        /// <summary>
        /// Layout is the version byte, the filter id as a counted 16-byte array, the long caption,
        /// the short caption, and then the parameters' own serialization. deserializeVersion0 must
        /// read in exactly this order.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteCountedByteArray(FilterId.ToByteArray());
            archive.WriteString(LongCaption);
            archive.WriteString(ShortCaption);
            Parameters.Serialize(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            var serializationVersion = archive.ReadByte();
            // Any other version fails verification instead of reading an unknown layout.
            if (serializationVersion == 0)
                deserializeVersion0(archive);
            else
                QUAREVIAUtils.Verify(false,
                    "Not supported serialization version {0} of the type {1}.",
                    serializationVersion, typeof (FilteringParametersContext));
        }
        #endregion

        #region IEquatable<IVisualParametersContext> members

        public bool Equals(IVisualParametersContext other)
        {
            var otherContext = other as FilteringParametersContext;
            // Two contexts with the same filter id are equal even if their captions or parameters
            // differ.
            return otherContext != null && FilterId.Equals(otherContext.FilterId);
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            return Equals(obj as IVisualParametersContext);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes only the filter id, in line with Equals.
                return HashCodeUtility.hash(HashCodeUtility.SEED, FilterId);
            }
        }
        #endregion

        #region private methods

        private void deserializeVersion0(IBitReader archive)
        {
            // new Guid needs exactly 16 bytes, which is the length Guid.ToByteArray produced when
            // the id was written.
            FilterId = new Guid(archive.ReadCountedByteArray());
            LongCaption = archive.ReadString();
            ShortCaption = archive.ReadString();
            Parameters.Deserialize(archive);
        }
        #endregion
    }
}
