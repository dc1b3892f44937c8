using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a liquidity band: tick sizes that change with the price.
    /// </summary>
    public class LiquidityBandMetadata : ISerializable
    {
        private List<LiquidityPriceMatrix> _liquidityPriceMatrixes = new List<LiquidityPriceMatrix>();

        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public LiquidityBandMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public LiquidityBandMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <summary>Gets or sets the band id.</summary>
        public short LiquidityBandId { get; set; }

        /// <summary>Gets or sets the name.</summary>
        public string Name { get; set; }

        /// <summary>Gets the steps of the band, by rising boundary price.</summary>
        public IList<LiquidityPriceMatrix> LiquidityPriceMatrixes
        {
            get { return _liquidityPriceMatrixes; }
        }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(LiquidityBandId);
            archive.WriteNullableString(Name);
            archive.WriteListOfT((writer, item) => item.Write(writer), _liquidityPriceMatrixes);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            LiquidityBandId = (short)reader.ReadInt32();
            Name = reader.ReadNullableString();
            _liquidityPriceMatrixes = reader.ReadListOfT(LiquidityPriceMatrix.Read);
        }
    }
}
