/*
 * Contract through which servers report health, metrics, enablements and install data, pull
 * notifications and client commands, and move clients between login, data and historical servers.
 * Servers and clients are identified by rom number throughout. RequestNotifications takes the id
 * of the last notification already requested plus a dbId string, so a caller can carry that id
 * forward from one call to the next to page through new notifications.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IServerHandler
    {
        /// <summary>
        /// The metric kind comes from LoginServerMetricType, and each report carries one uint
        /// value.
        /// </summary>
        void ReportMetric(LoginServerMetricType metricType, uint serverRomNumber, uint value);
        void ReportOperability(uint serverRomNumber, byte cpu, int memory, bool isOperable);
        /// <summary>
        /// Same figures as ReportOperability, with an added lineTime timestamp.
        /// </summary>
        void ReportOperabilityExt(uint serverRomNumber, byte cpu, int memory, bool isOperable, DateTime lineTime);
        /// <summary>
        /// Unlike the login and data server reports, memory here is a byte rather than an int.
        /// </summary>
        void ReportImsOperability(uint rom, byte cpu, byte memory, bool isOperable);
        void ReportEnablementTitles(EnablementTitle[] titles);
        /// <summary>
        /// The isServer flag marks whether romNumber belongs to a server rather than a client.
        /// </summary>
        void ReportEnablements(uint romNumber, Enablement[] enablements, bool isServer);
        void ReportMetricCids(MetricCid[] items);
        void UpdateLanInfo(LanInfo info);
        void RefreshServerInfo(ServerEnablementUpdate serverInfo);
        void UpdateDatalineInfo(uint serverRomNumber, DatalineInfo datalineInfo);
        void UpdateClientInfo(ClientEnablementUpdate clientInfo);
        void DeleteClient(uint clientRomNumber);
        MetricsInfo[] RequestMetricsForReporting();
        ServerInfo[] RequestListOfServers(uint lanRomNumber);
        void ReportInstallInfo(uint serverRomNumber, byte[] installData);
        /// <summary>
        /// Command handling: fetch a client's ClientCommand list, insert a command, and delete one
        /// by its Guid id.
        /// </summary>
        ClientCommand[] RequestClientCommands(uint clientRomNumber);
        void DeleteCommand(Guid commandId);
        void InsertCommand(ClientCommand command);
        RequestNotificationsResult RequestNotifications(uint serverRomNumber, long lastRequestedNotificationId, string dbId);
        void ReportRttLocation(ulong ip, string lsLocation, ulong rttMs);
        void ReportSwitchDataline(int dataline);
        void ReportServerOnlineState(uint serverRomNumber, OnlineServerState onlineState);
        /// <summary>
        /// Clients move between login servers by target server rom number; the move-from call takes
        /// only the client.
        /// </summary>
        void ClientMoveToLoginServer(uint clientRomNumber, uint targetServerRomNumber);
        void ClientMoveFromLoginServer(uint clientRomNumber);
        /// <summary>
        /// The data server target can be given either as a host string or as a server rom number.
        /// </summary>
        void ClientMoveToDataServer(uint clientRomNumber, string srvHost);
        void ClientMoveToDataServer(uint clientRomNumber, uint targetServerRom);
        /// <summary>
        /// Obsolete, so calls compile with a warning; ClientMoveFromDataServerExt returns
        /// ClientInfoExt instead of ClientInfo.
        /// </summary>
        [Obsolete("Use ClientMoveFromDataServerExt")]
        ClientInfo ClientMoveFromDataServer(uint clientRomNumber, bool moveToDifferentLocation);
        ClientInfoExt ClientMoveFromDataServerExt(uint clientRomNumber, bool moveToDifferentLocation);
        /// <summary>
        /// Historical server lookups come in single-location and multi-location forms keyed by a
        /// server rom number, plus several ByROM forms that all return HistoricalServersInfoExt
        /// arrays.
        /// </summary>
        ServerLocationPair RequestHistoricalServer(uint serverRomNumber, string location, string prevAddress);
        ServerLocationPair[] RequestHistoricalServers(uint serverRomNumber, string[] locations);
        HistoricalServersInfoExt[] RequestHistoricalServersByROM(uint romNumber);
        HistoricalServersInfoExt[] RequestHistoricalServersByROMExt(uint romNumber);
        HistoricalServersInfoExt[] RequestHistoricalServersByROMVersioned(uint romNumber);
        HistoricalServersInfoExt[] RequestHistoricalServerListByROM(uint romNumber);
        /// <summary>
        /// newServerType is passed as a raw byte, not as an enum.
        /// </summary>
        ServerRebalancingInfo RebalanceHistoricalServer(uint romNumber, string locationName, string prevAddress, byte newServerType);
        ServerEntitiesInfo[] RequestServerEntities(uint romNumber);
        ServerExchangesInfo[] RequestServerExchanges(uint romNumber);
        /// <summary>
        /// These Ext forms take LocationInfo objects where the forms above take location name
        /// strings.
        /// </summary>
        ServerLocationPair RequestHistoricalServerExt(uint serverRomNumber, LocationInfo location, string prevAddress);
        ServerLocationPair[] RequestHistoricalServersExt(uint serverRomNumber, LocationInfo[] locations);
        void RemoveHistoricalLocation(uint serverRomNumber, string location);
        void RemoveHistoricalConnections(uint romNumber, string[] connections);
        /// <summary>
        /// connStatus and isPrimary travel as bytes, not as enums or bools.
        /// </summary>
        void ReportServerConnectionStatus(uint romNumber, string chsName, byte connStatus, byte isPrimary);
        ServerInfo RequestServerInfo(uint serverRom);
        void GetDbVersion();
    }
}
