using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Protocol;
using QUAREVIA.CustomerExperience.Common.Upload;
using log4net.Core;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Interface for general actions handling by CE Center.</summary>
    public interface ICenterActionHandler
    {
        /// <summary>Returns customer data by login (QUAREVIA IC) or host name (Machine). </summary>
        /// <param name="login">The login of the customer.</param>        
        /// <param name="system">The system.</param>
        /// <returns>CustomerData object or null if no customer found.</returns>
        CustomerData FindCustomer(String login, AccountSystem system);

        /// <summary>Returns main configuration set of customer by ID (PK).</summary>
        /// <param name="configurationSetID">Configuration set ID (PK).</param>
        /// <returns>Main configuration set.</returns>
        ConfigurationSet GetConfigurationSet(Int32 configurationSetID);

        /// <summary>Gets collection of data requests of account with the provided status.</summary>
        /// <param name="accountID">ID of the account data requests being queried for.</param>
        IList<DataRequestData> GetDataRequestsByStatus(Int32 accountID, DataRequestStatus status);

        /// <summary>Gets the next unread QUAREVIA IC preference to be displayed at the client site.</summary>
        /// <param name="accountId">ID of the client.</param>
        /// <return><see langword="null"/> if there are no QUAREVIA IC preferences of the client awaiting to be displayed.</return>
        IList<string> TakeZallabexUserMessagesToDisplay(Int32 accountId);

        /// <summary>Reports data request handling results.</summary>
        /// <param name="dataRequestID">Data request's ID (PK).</param>
        /// <param name="status">Data request's final status.</param>
        void ReportDataRequestResult(Int32 dataRequestID, DataRequestStatus status);
        
        /// <summary>Fires the remote action at client site.</summary>
        /// <param name="actionComponentID">ID of the action component that needs to be executed.</param>
        /// <param name="data">Context of the action needed by the component.</param>
        void PerformRemoteAction(Int32 actionComponentID, ActionDataTransportContainer data);

        /// <summary>Submit the collected data into data storage.</summary>
        /// <param name="data">The collected data.</param>
        void StoreData(DataTransportContainer data);
        
        /// <summary>Gets the configuration for the agent.</summary>
        /// <param name="accountID">The account ID to get the configuration for.</param>
        AgentConfiguration GetAgentConfiguration(int accountID);

        /// <summary>Notifies that a client is logged off QUAREVIA IC.</summary>
        /// <param name="accountID">ID of the logged off client.</param>
        void NotifyAccountIsLoggedOff(int accountID);

        /// <summary>Gets CE module upgrade information for the specified account.</summary>
        /// <param name="accountId">Account ID.</param>        
        AgentUpdateManifest GetAgentUpdateManifest(int accountId);

        /// <summary>Reports version of the agent app.</summary>
        /// <param name="accountId">Account ID of the reporter.</param>
        /// <param name="version">Version of the agent's app.</param>
        void ReportAgentVersion(int accountId, string version);

        /// <summary>Applies the provided log on information to the account of the user.</summary>
        /// <param name="logonInfo">Log on info to be applied.</param>
        void Logon(LogonInfo logonInfo);

        /// <summary>Gets status of the file being uploaded into the data store.</summary>
        /// <param name="accountId">Account ID.</param>
        /// <param name="fileName">Uploaded file's name.</param>
        /// <returns>File's current upload status.</returns>
        FileUploadState GetFileUploadState(int accountId, string fileName);

        /// <summary>Uploads new chunk of the file onto the file store.</summary>
        /// <param name="accountId">Account ID.</param>
        /// <param name="fileName">Uploaded file's name.</param>
        /// <param name="chunk">Chunk of bytes that needs to be appended to the file.</param>
        /// <returns>File's updated upload status.</returns>
        FileUploadState UploadFileChunk(int accountId, string fileName, byte[] chunk);

        /// <summary>Returns component configuration which is assigned to agent (i.e. active updates configurations, which overrides global configuration)
        /// or global (default configuration in system).
        /// Globlal default configuration is provided with <see cref="IAgentPluginConfiguration.IsConfigured">IAgentPluginConfiguration.IsConfigured</see> property set to <see langword="false"/>.
        /// Assigned configurations have <see cref="IAgentPluginConfiguration.IsConfigured">IAgentPluginConfiguration.IsConfigured</see> equals  <see langword="true"/>.
        /// </summary>
        /// <param name="accountID">Client account ID of agent (QUAREVIA IC subscription ID).</param>
        /// <param name="agentComponentID">Component that configutation being asked for.</param>
        /// <returns>Configuration in a form of <see cref="IAgentPluginConfiguration"/> serializable object instance.</returns>
        IAgentPluginConfiguration GetAssignedOrDefaultAgentComponentConfiguration(Int32 accountID, AgentComponentID agentComponentID);

        /// <summary>Reports user response (permitted or denied) on the CE Agent launch.</summary>
        /// <param name="accountId">Account id of the client.</param>
        /// <param name="permission">True if the user permitted the application of run, otherwise false.</param>
        void ReportUserPermissionToRunCeAgent(int accountId, bool permission);

        /// <summary>Gets the list of remote actions supported by the agent.</summary>
        [Obsolete("Left to support old agents.")]
        IList<PluginData> GetActionPlugins();

        /// <summary>Performs a remote action for the specified account.</summary>
        /// <param name="accountID">The account ID.</param>
        /// <param name="timestamp">The request timestamp.</param>
        /// <param name="componentData">The component data.</param>
        /// <param name="actionConfig">The action configuration.</param>
        /// <param name="actionData">The action data.</param>
        /// <param name="source">The action source.</param>
        [Obsolete]
        void PerformRemoteAction(
            int accountID, 
            DateTimeOffset timestamp, 
            PluginData componentData,
            ActionConfigurationBase actionConfig, 
            IEnumerable<DataElement> actionData, 
            ActionSource source);

        /// <summary>Fires the remote action at client site.</summary>
        /// <param name="componentData">Descriptive information of the component being executed.</param>
        /// <param name="data">Context of the action needed by the component.</param>
        [Obsolete("Left to support old agents.")]
        void PerformRemoteAction(PluginData componentData, ActionDataTransportContainer data);

        /// <summary>Appends a log statement to the agent log.</summary>
        /// <param name="loggingEvent">The logging event to append.</param>
        [OneWay]
        [Obsolete]
        void AppendLoggingEvent(LoggingEvent loggingEvent);

        /// <summary>Gets the configuration for the agent.</summary>
        [Obsolete("Use 'GetAgentConfiguration(int accountID)' instead", false)]
        AgentConfiguration GetAgentConfiguration();
    }
}
