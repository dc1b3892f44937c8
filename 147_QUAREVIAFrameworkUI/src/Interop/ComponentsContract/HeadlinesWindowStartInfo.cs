using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// What the host's news headline window opens with (<see cref="WindowCodeAx.NewsHeadlineWindow"/>):
    /// its title and the search criteria of the headlines it shows.
    /// </summary>
    public sealed class HeadlinesWindowStartInfo
    {
        private const byte SERIALIZATION_VERSION = 0;

        private readonly string _windowTitle;
        private readonly string _criteria;

        /// <summary>
        /// Creates the start info.
        /// </summary>
        public HeadlinesWindowStartInfo(string windowTitle, string criteria)
        {
            _windowTitle = windowTitle ?? string.Empty;
            _criteria = QUAREVIAUtils.EnsureArgumentNotNull(criteria, "criteria");
        }

        /// <summary>
        /// Archive handed to the host with the window opening: version byte, title, criteria.
        /// </summary>
        public byte[] Serialize()
        {
            var writer = new BitWriter();
            writer.WriteByte(SERIALIZATION_VERSION);
            writer.WriteString(_windowTitle);
            writer.WriteString(_criteria);
            return writer.Bytes;
        }
    }
}
