/*
 * Wraps the OLE DB consumer connection. Open drops any held provider object, creates a fresh one
 * and connects through OleDbConnection.Create with the credentials, timeout and a memory-limit
 * init string. Close releases the connection and drops the provider. CreateRequest returns
 * OleDbAsyncRequestAdapter objects that receive this adapter itself, whose current connection
 * GetInternalOleDbConnection exposes.
 */
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OleDbConsumer;
using OLEDBPRVLib;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.OleDbProvider
{
    sealed class OleDbConnectionAdapter : ICdpConnection
    {
        public OleDbConnectionAdapter(ISystemMessageSender systemMessageSender)
        {
            _systemMessageSender = systemMessageSender.EnsureArgumentNotNull("systemMessageSender");
        }

        public void Open(string dataSource, string userId, string password, int initTimeout, 
                         string cdpMemoryLimitation)
        {
            Log.Info("[OleDbConnectionAdapter.Open] Start.");
            // Clearing the provider first means initialization never finds an old provider, so the
            // "already initialized" error is not logged on a second Open.
            realeaseQuareviaOleDbProvider();
            initializeQuareviaOleDbProvider();

            // The argument order differs from Open: password comes before userId. A limit of "512"
            // gives the init string "MemoryLimitation=512".
            _connection = OleDbConnection.Create(_oleDbProvider, dataSource, password, userId, initTimeout, 
                                                 string.Format(INIT_PROVIDER_STRING_TEMPLATE, cdpMemoryLimitation));
            // A null connection means the open failed: the provider is dropped and Verify(false,
            // ...) is called with the failure message.
            if (_connection == null)
            {
                realeaseQuareviaOleDbProvider();
                Log.Warn("[OleDbConnectionAdapter.Open] Can't open connection to OleDbProvider.");
                QUAREVIAUtils.Verify(false, "Can't open connection to OleDbProvider.");
            }
            Log.Info("[OleDbConnectionAdapter.Open] Finish.");
        }

        public void Close()
        {
            Log.Info("[OleDbConnectionAdapter.Close] Start.");
            if (_connection != null)
            {
                // Only an existing connection is released; the provider reference is dropped
                // either way.
                OleDbConnection.Release(ref _connection);
            }
            realeaseQuareviaOleDbProvider();
            Log.Info("[OleDbConnectionAdapter.Close] Finish.");
        }

        public ICdpAsyncRequest CreateRequest(string cdpQuery)
        {
            cdpQuery.VerifyArgumentNotNullOrEmpty("cdpQuery");

            return new OleDbAsyncRequestAdapter(this, cdpQuery, _systemMessageSender);
        }

        internal OleDbConnection GetInternalOleDbConnection()
        {
            return _connection;
        }

        void initializeQuareviaOleDbProvider()
        {
            // A provider that is already set is only logged and is then replaced.
            if (_oleDbProvider != null)
            {
                Log.Error("[OleDbConnectionAdapter.initializeQUAREVIAOleDbProvider] OleDb Provider has been already initialized.");
            }

            try
            {
                _oleDbProvider = new QUAREVIAOleDBProviderClass();
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Can't initialize OleDb Provider.", exception);
            }
        }

        void realeaseQuareviaOleDbProvider()
        {
            // Drops the reference only.
            _oleDbProvider = null;
        }

        const string INIT_PROVIDER_STRING_TEMPLATE = "MemoryLimitation={0}";

        QUAREVIAOleDBProviderClass _oleDbProvider;
        OleDbConnection _connection;
        readonly ISystemMessageSender _systemMessageSender;
    }
}
