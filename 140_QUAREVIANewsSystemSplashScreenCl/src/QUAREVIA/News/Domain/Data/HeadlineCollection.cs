using System.Collections.Generic;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.News.Domain.DataContract.Collections;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.Domain.Data
{
    /// <summary>
    /// The headlines that answer one request, newest first.
    /// </summary>
    public sealed class HeadlineCollection : IHeadlineCollection
    {
        private readonly List<IHeadline> _headlines;

        /// <summary>
        /// Creates the collection over a copy of <paramref name="headlines"/>.
        /// </summary>
        public HeadlineCollection(IEnumerable<IHeadline> headlines)
        {
            _headlines = new List<IHeadline>(Guard.ArgumentNotNull(headlines, "headlines"));
        }

        /// <summary>
        /// Number of headlines.
        /// </summary>
        public int Count
        {
            get { return _headlines.Count; }
        }

        /// <summary>
        /// Copies the headlines into <paramref name="array"/>, starting at <paramref name="index"/>.
        /// </summary>
        public void CopyTo(IHeadline[] array, int index)
        {
            _headlines.CopyTo(array, index);
        }
    }
}
