/*
 * Maps every record of a CDP data block to TData with the given mapper and exposes the results as
 * a list that is rebuilt from scratch on each update.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Observers
{
    internal class EnumerableValueBuilder<TData> : IObserverValueBuilder<IEnumerable<TData>>
    {
        private readonly IDataMapper<TData> _dataMapper;
        private IList<TData> _enumerableList;

        public EnumerableValueBuilder(IDataMapper<TData> dataMapper)
        {
            _dataMapper = QUAREVIAUtils.EnsureArgumentNotNull(dataMapper);
            Reset();
        }

        public IEnumerable<TData> BuiltValue
        {
            get { return _enumerableList; }
        }

        public void Reset()
        {
            _enumerableList = new List<TData>();
        }

        /// <summary>
        /// Each column of data (dimension 1) is one record, read through a CdpDataRow at index i,
        /// and an array with zero columns leaves an empty list. Reset swaps in a new list rather
        /// than clearing, so a BuiltValue reference taken before this call keeps the earlier
        /// results.
        /// </summary>
        public void Update(object[,] data, bool isCompleted)
        {
            Reset();
            for (int i = 0; i < data.GetLength(1); i++)
            {
                IDataRow dataRow = new CdpDataRow(data, i, isCompleted);
                _enumerableList.Add(_dataMapper.Create(dataRow));
            }
        }
    }
}
