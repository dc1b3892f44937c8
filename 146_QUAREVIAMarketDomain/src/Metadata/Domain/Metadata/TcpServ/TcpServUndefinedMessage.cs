using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Metadata.Domain.Metadata.TcpServ
{
    /// <summary>
    /// A message of no known type from the auto-add metadata server. It carries nothing the client
    /// uses: it is read so that the message processor can dismiss it.
    /// </summary>
    public sealed class TcpServUndefinedMessage : ISerializable
    {
        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            return new BitWriter();
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
        }
    }
}
