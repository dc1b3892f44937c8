using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderEnums;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderInterfaces;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderStructs;
using System;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    /// <summary>
    /// This class implements required interfaces and represents the OleDb connection created by OleDbConnector.
    /// </summary>
    public sealed class OleDbConnection
    {
        #region Public methods

        /// <summary>
        /// The method creates a new instance of OleDbConnection class.
        /// </summary>
        /// <param name="oleDbProvider">Underlying OLE DB provider implementation.</param>
        /// <param name="dataSource">The name or Uniform Resource Locator (URL) of the data source, and it is DBPROP_INIT_DATASOURCE value.</param>
        /// <param name="password">The password to use when connecting to the data source, and it is DBPROP_AUTH_PASSWORD value.</param>
        /// <param name="userId">The user to connect as when connecting to the data source, and it is DBPROP_AUTH_USERID value.</param>
        /// <param name="initTimeout">The time in seconds to wait for the provider to initialize before terminating the attempt and generating an error, and it is DBPROP_INIT_TIMEOUT value.</param>
        /// <param name="initProviderString">The provider-specific connection string used to initialize the data source, and it is DBPROP_INIT_PROVIDERSTRING value.</param>
        /// <returns>An instance of OleDbConnection class.</returns>
        public static OleDbConnection Create(object oleDbProvider, string dataSource, string password, string userId, int initTimeout, string initProviderString)
        {
            RcwProxy oleDbProviderRcw = OleDbRcwProxyUtility.CreateOleDbProviderRcw(oleDbProvider);
            if (oleDbProviderRcw == null)
            {
                Log.Error($"[{nameof(OleDbConnection)}.{nameof(Create)}] RCW proxy for OleDb provider can't be created.");
                return null;
            }

            // Create a new connection.
            OleDbConnection connection = new OleDbConnection(oleDbProviderRcw);

            // Initialize the connection.
            try
            {
                // DBINIT properties must be set before IDBInitialize.Initialize, because providers
                // read them during initialization.
                connection.setProperties(dataSource, password, userId, initTimeout, initProviderString);
                connection.initialize();
            }
            catch(InvalidOperationException e)
            {
                Log.Error(e, $"[{nameof(OleDbConnection)}.{nameof(Create)}] {nameof(OleDbConnection)} can't be initialized.");
                // Release calls Uninitialize even when Initialize failed, and that failure is
                // logged but not thrown.
                Release(ref connection);
                return null;
            }

            return connection;
        }

        /// <summary>
        /// The method releases the specified OleDbConnection instance.
        /// </summary>
        /// <param name="connection">OleDbConnection to release.</param>
        public static void Release(ref OleDbConnection connection)
        {
            if (connection == null)
            {
                return;
            }

            connection.release();
            connection = null;
        }

        /// <summary>
        /// This method creates an asynchronous request by given query string.
        /// </summary>
        /// <param name="query">Query string to create the request.</param>
        /// <returns>The asynchronous request.</returns>
        public OleDbAsyncRequest CreateRequest(string query)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(query, nameof(query));
            // Each request takes its own reference to the session's command creator. Releasing the
            // connection does not invalidate requests that were already created.
            return OleDbAsyncRequest.Create(_commandCreatorRcw.GetInterface<IDBCreateCommand>(), query);
        }

        #endregion

        #region Private methods

        private OleDbConnection(RcwProxy oleDbProviderRcw)
        {
            _oleDbProviderRcw = QUAREVIAUtils.EnsureArgumentNotNull(oleDbProviderRcw, nameof(oleDbProviderRcw));
        }

        private void initialize()
        {
            OleDbHResult result = _oleDbProviderRcw.GetInterface<IDBInitialize>().Initialize();
            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK, $"{nameof(IDBInitialize)} failed, HRESULT: {result}.");

            IDBCreateSession createSession = _oleDbProviderRcw.GetInterface<IDBCreateSession>();
            Guid interfaceId = typeof(IDBCreateCommand).GUID;
            object commandUnk;
            result = createSession.CreateSession(null, ref interfaceId, out commandUnk);
            // The session object is wrapped before the result is checked so that a partially
            // returned session can be released when CreateSession fails.
            RcwProxy commandCreatorRcw = OleDbRcwProxyUtility.CreateCommandCreatorRcw(commandUnk);
            if (commandCreatorRcw != null && result != OleDbHResult.S_OK)
            {
                commandCreatorRcw.Release();
            }
            // When CreateSession fails, this Verify throws and the caller's Release cleans up the
            // provider. The creator field stays null, so it is not released twice.
            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK, $"{nameof(IDBCreateSession)} failed, HRESULT: {result}.");
            _commandCreatorRcw = commandCreatorRcw;
        }

        private void release()
        {
            // The session is released before the provider is uninitialized, because a data source
            // is uninitialized only after its sessions are gone.
            if (_commandCreatorRcw != null)
            {
                _commandCreatorRcw.Release();
                _commandCreatorRcw = null;
            }

            if (_oleDbProviderRcw != null)
            {
                OleDbHResult uninitializeResult = _oleDbProviderRcw.GetInterface<IDBInitialize>().Uninitialize();
                if (uninitializeResult != OleDbHResult.S_OK)
                {
                    Log.Error($"[{nameof(OleDbConnection)}.{nameof(release)}] {nameof(IDBInitialize)}.{nameof(IDBInitialize.Uninitialize)} failed, HRESULT: {uninitializeResult}.");
                }
                
                _oleDbProviderRcw.Release();
                _oleDbProviderRcw = null;
            }
        }

        private void setProperties(string dataSource, string password, string userId, int initTimeout, string initProviderString)
        {
            tagDBPROP[] connectionProperties = initializeProperties(dataSource, password, userId, initTimeout, initProviderString);
            // The property set starts with a null buffer and a count of zero, so the finally block
            // frees nothing if InitializePropertySet throws.
            tagDBPROPIDSET propertySet = new tagDBPROPIDSET(IntPtr.Zero, 0, Guid.Empty);
            try
            {
                propertySet = OleDbUtility.InitializePropertySet(OleDbProviderConsts.DBPROPSET_DBINIT, connectionProperties);

                OleDbHResult setPropertiesResult = _oleDbProviderRcw.GetInterface<IDBProperties>().SetProperties(1, ref propertySet);
                QUAREVIAUtils.Verify(setPropertiesResult == OleDbHResult.S_OK, $"{nameof(IDBProperties)}.{nameof(IDBProperties.SetProperties)} failed, HRESULT: {setPropertiesResult}.");
            }
            finally
            {
                OleDbUtility.ReleasePropertySet(ref propertySet);
            }
        }

        private static tagDBPROP[] initializeProperties(string dataSource, string password, string userId, int initTimeout, string initProviderString)
        {
            const int DBPROP_INIT_TIMEOUT = 66;

            // Required properties.
            tagDBPROP initDataSourceProperty = OleDbUtility.InitializeProperty(OleDbProviderConsts.DBPROP_INIT_DATASOURCE, dataSource);
            tagDBPROP authPasswordProperty = OleDbUtility.InitializeProperty(OleDbProviderConsts.DBPROP_AUTH_PASSWORD, password);
            tagDBPROP authUserIdProperty = OleDbUtility.InitializeProperty(OleDbProviderConsts.DBPROP_AUTH_USERID, userId);

            // Optional properties.
            tagDBPROP initTimeoutProperty = OleDbUtility.InitializeProperty(DBPROP_INIT_TIMEOUT, initTimeout);
            tagDBPROP initProviderStringProperty = OleDbUtility.InitializeProperty(OleDbProviderConsts.DBPROP_INIT_PROVIDERSTRING, initProviderString);

            // The properties are set together in one DBPROPSET_DBINIT set through a single
            // SetProperties call, and any result other than S_OK fails initialization.
            return new tagDBPROP[] { initDataSourceProperty, authPasswordProperty, authUserIdProperty, initTimeoutProperty, initProviderStringProperty };
        }

        #endregion

        #region Private fields

#pragma warning disable CA2000 // Dispose objects before losing scope
        private RcwProxy _oleDbProviderRcw;
        private RcwProxy _commandCreatorRcw;
#pragma warning restore CA2000 // Dispose objects before losing scope

        #endregion
    }
}
