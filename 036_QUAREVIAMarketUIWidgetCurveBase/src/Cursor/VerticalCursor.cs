/*
 * Identifies a vertical cursor by an index into the data manager's contract list and caches the
 * contract at that index, refreshing the cache whenever the index changes.
 */
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    public class VerticalCursor : CursorBase
    {
        private readonly IDataManager _dataManager;
        private int _value;
        private ContractData _contractData;

        public VerticalCursor(IDataManager dataManager, int value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataManager, "dataManager");
            // The constructor accepts only indexes from 0 to Count - 1. The setter reads the list
            // through its indexer without this check.
            QUAREVIAUtils.VerifyArgument(value >= 0 && value < dataManager.Contracts.Count, "value is out of range");
            _value = value;
            _dataManager = dataManager;
            _contractData = _dataManager.Contracts[_value];
        }

        public int Value
        {
            get { return _value; }
            set
            {
                // The contract is re-read only when the index actually changes, so assigning the
                // same index keeps any ContractData set directly through its property.
                if (_value != value)
                {
                    _value = value;
                    _contractData = _dataManager.Contracts[this._value];
                }
            }
        }

        public ContractData ContractData
        {
            get { return _contractData; }
            set { _contractData = value; }
        }
    }
}
