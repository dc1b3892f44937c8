using QUAREVIA.Framework.Core.Utility;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed partial class AdoRecordsetAdapter
    {
        /// <summary>
        /// Starts forwarding the recordset's row changes as <see cref="RecordsetChanged"/>.
        /// </summary>
        public void Initialize()
        {
            _recordset.RecordChangeComplete += onRecordChangeComplete;
        }

        /// <summary>
        /// Stops forwarding row changes and closes the recordset.
        /// </summary>
        public void Close()
        {
            _recordset.RecordChangeComplete -= onRecordChangeComplete;
            try
            {
                _recordset.Close();
            }
            catch (Exception exception)
            {
                Log.Error("[AdoRecordsetAdapter.Close] Can't close Ado recordset.", exception);
            }
        }
    }
}
