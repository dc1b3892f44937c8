using ADODB;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed partial class AdoAsyncRequest
    {
        /// <summary>
        /// Creates the recordset the query is opened in and listens for the end of its fetch.
        /// </summary>
        protected override void InitializeRequest()
        {
            _requestResultRecordset = new Recordset();
            _requestResultRecordset.FetchComplete += onFetchComplete;
        }

        /// <summary>
        /// Stops listening to the request's recordset; on success the recordset now belongs to the
        /// <see cref="AdoRecordsetAdapter"/> handed out with the response, which closes it.
        /// </summary>
        protected override void ReleaseRequest()
        {
            if (_requestResultRecordset == null)
            {
                Log.Error("[AdoAsyncRequest.ReleaseRequest] CDP request has been already released.");
                return;
            }

            _requestResultRecordset.FetchComplete -= onFetchComplete;
            _requestResultRecordset = null;
        }
    }
}
