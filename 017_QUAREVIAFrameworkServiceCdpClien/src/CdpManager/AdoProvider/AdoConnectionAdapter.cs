/*
 * Wraps an ADO connection for the CDP client. Open sets the command timeout and opens
 * synchronously with a provider string built from the data source and memory limit. Close closes
 * the connection and only logs failures. CreateRequest hands out AdoAsyncRequest objects that
 * share this connection and one AdoResponseChecker.
 */
using ADODB;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed class AdoConnectionAdapter : ICdpConnection
    {
        public AdoConnectionAdapter(ISystemMessageSender messageSender)
        {
            messageSender.VerifyArgumentNotNull("messageSender");

            // Because there is one checker per connection, all its requests share the last-error
            // state, and a repeated error is reported once.
            _connection = new ConnectionClass();
            _checker = new AdoResponseChecker(messageSender);
        }

        public void Open(string dataSource, string userId, string password, int initTimeout,
                         string cdpMemoryLimitation)
        {
            Log.Info("[AdoConnectionAdapter.Open] Start.");
            try
            {
                _connection.CommandTimeout = initTimeout;
                // For example, data source "X" and limit "512" give "Provider=X; AdoCompatible=1;
                // MemoryLimitation=512".
                _connection.Open(string.Format(CONNECTION_STRING_TEMPLATE, dataSource, cdpMemoryLimitation), userId, password, SYNC_CONNECTION_OPENING);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Can't open Ado connection.", exception);
            }
            Log.Info("[AdoConnectionAdapter.Open] Finish.");
        }

        public void Close()
        {
            Log.Info("[AdoConnectionAdapter.Close] Start.");
            try
            {
                _connection.Close();
            }
            catch (Exception exception)
            {
                // A failed close is logged, not thrown, so shutdown continues.
                Log.Error("[AdoConnectionAdapter.Close] Can't close Ado connection.", exception);
            }
            Log.Info("[AdoConnectionAdapter.Close] Finish.");
        }

        public ICdpAsyncRequest CreateRequest(string cdpQuery)
        {
            cdpQuery.VerifyArgumentNotNullOrEmpty("cdpQuery");

            return new AdoAsyncRequest(cdpQuery, _connection, _checker);
        }

        const int SYNC_CONNECTION_OPENING = -1;
        const string CONNECTION_STRING_TEMPLATE = "Provider={0}; AdoCompatible=1; MemoryLimitation={1}";

        readonly _Connection _connection;
        readonly AdoResponseChecker _checker;
    }
}
