using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// Holds the refreshable items (such as <see cref="RefreshableObserver{T}"/>) and runs their
    /// refresh cycles: <see cref="Refresh"/> lets every item take over its data, then
    /// <see cref="NotifyListeners"/> lets every item announce what changed.
    /// </summary>
    public sealed class RefreshableItemsRepository : IRefreshableItemsRepository, IRefreshable
    {
        private readonly object _syncRoot = new object();
        private readonly List<IRefreshable> _items = new List<IRefreshable>();

        /// <inheritdoc />
        public void Add(IRefreshable item)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(item, "item");
            lock (_syncRoot)
            {
                _items.Add(item);
            }
        }

        /// <inheritdoc />
        public void Remove(IRefreshable item)
        {
            lock (_syncRoot)
            {
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Lets every item take over the data gathered since the previous refresh.
        /// </summary>
        public void Refresh()
        {
            foreach (IRefreshable item in snapshot())
                item.Refresh();
        }

        /// <summary>
        /// Lets every item tell its listeners what the last refresh changed.
        /// </summary>
        public void NotifyListeners()
        {
            foreach (IRefreshable item in snapshot())
                item.NotifyListeners();
        }

        private IRefreshable[] snapshot()
        {
            lock (_syncRoot)
            {
                return _items.ToArray();
            }
        }
    }
}
