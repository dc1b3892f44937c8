// Stand-in for SlimDX's AdapterCollection (SlimDX.Direct3D9): the display adapters of a Direct3D
// object. Without a Direct3D 9 runtime it holds none.

using System.Collections;
using System.Collections.Generic;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The adapters Direct3D can use.
    /// </summary>
    public sealed class AdapterCollection : IEnumerable<AdapterInformation>
    {
        private readonly List<AdapterInformation> _adapters = new List<AdapterInformation>();

        /// <summary>
        /// The default adapter (the first one), or null when there is none.
        /// </summary>
        public AdapterInformation DefaultAdapter => _adapters.Count > 0 ? _adapters[0] : null;

        /// <inheritdoc />
        public IEnumerator<AdapterInformation> GetEnumerator()
        {
            return _adapters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
