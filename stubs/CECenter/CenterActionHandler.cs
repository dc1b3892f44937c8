// Stand-in for the customer experience center's action handler: implements the calls the
// customer experience agent and the support tools (file manager 013, crash reporter 124) make,
// over plain files in a data folder:
//   accounts.txt               one account a line: system <TAB> login <TAB> account ID <TAB>
//                              CE enablement (true/false) <TAB> configuration set ID [<TAB> crash
//                              report dialog allowed (true/false), false when left out]; a client
//                              not yet known is registered (appended) on its first FindCustomer.
//   agent-configuration.txt    name=value lines of the center configuration given to agents:
//                              AgentProcessingInterval, AgentDataRequestPollingInterval,
//                              AgentConfigurationRenewalInterval (hh:mm:ss).
//   configuration-set-<ID>.xml a configuration set (ID "default" for the default set):
//                              <configurationSet name= operationMode= schedule= uploadMode=> with
//                              <plugin id= pluginID=>plug-in configuration XML</plugin> children.
//   plugin-<component ID>.xml  the default configuration of an agent component (AgentComponentID
//                              number): <plugin id="configuration ID">plug-in configuration XML</plugin>.
//   plugin-<component ID>-<account ID>.xml  the same, assigned to one account (it overrides the
//                              default; GetAssignedOrDefaultAgentComponentConfiguration).
//   data-requests.txt          one data request a line: ID <TAB> account ID <TAB> plug-in ID <TAB>
//                              request ID <TAB> status <TAB> configuration XML; reported results
//                              rewrite the status.
//   agents.txt                 the agent version each account reported last.
//   data/<account ID>.txt      the data elements stored, one a line; binary values go to
//                              data/<account ID>/<n>.bin.
//   uploads/<account ID>/<file name>  the files uploaded in chunks (GetFileUploadState,
//                              UploadFileChunk): each chunk is appended.
// Every call reads the files again. The calls neither makes throw NotSupportedException.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Protocol;
using QUAREVIA.CustomerExperience.Common.Upload;

using log4net.Core;

namespace CECenter
{
    /// <summary>
    /// The center stand-in's <see cref="ICenterActionHandler"/> over a data folder.
    /// </summary>
    public sealed class CenterActionHandler : MarshalByRefObject, ICenterActionHandler
    {
        private const string ACCOUNTS_FILE = "accounts.txt";
        private const string AGENT_CONFIGURATION_FILE = "agent-configuration.txt";
        private const string DATA_REQUESTS_FILE = "data-requests.txt";
        private const string AGENTS_FILE = "agents.txt";
        private const string DATA_DIRECTORY = "data";
        private const string UPLOADS_DIRECTORY = "uploads";

        private readonly object _syncRoot = new object();
        private readonly string _dataDirectory;

        /// <summary>
        /// Creates the handler over a data folder, which is created when missing.
        /// </summary>
        public CenterActionHandler(string dataDirectory)
        {
            _dataDirectory = Path.GetFullPath(dataDirectory);
            Directory.CreateDirectory(_dataDirectory);
        }

        /// <summary>
        /// Published for the server's lifetime.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Finds the account of a login in an account system; an unknown one is registered with
        /// the next free ID, CE enablement and the default configuration set.
        /// </summary>
        public CustomerData FindCustomer(string login, AccountSystem system)
        {
            if (string.IsNullOrEmpty(login))
            {
                return null;
            }

            lock (_syncRoot)
            {
                string[][] accounts = readLines(ACCOUNTS_FILE);
                string[] account = accounts.FirstOrDefault(fields => fields.Length >= 5
                    && string.Equals(fields[0], system.ToString(), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(fields[1], login, StringComparison.OrdinalIgnoreCase));
                if (account == null)
                {
                    int id = accounts.Where(fields => fields.Length >= 3).Select(fields => int.Parse(fields[2], CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max() + 1;
                    account = new[] { system.ToString(), login, id.ToString(CultureInfo.InvariantCulture), "true", ConfigurationSetData.DefaultID.ToString(CultureInfo.InvariantCulture) };
                    File.AppendAllText(path(ACCOUNTS_FILE), string.Join("\t", account) + Environment.NewLine);
                    trace("Registered {0} account '{1}' as {2}.", system, login, id);
                }

                var customer = new CustomerData
                {
                    AccountID = int.Parse(account[2], CultureInfo.InvariantCulture),
                    HasCeEnablement = bool.Parse(account[3]),
                    ConfigurationSetID = int.Parse(account[4], CultureInfo.InvariantCulture),
                    CrashReportDialogAllowed = account.Length > 5 && bool.Parse(account[5]),
                };
                trace("FindCustomer({0}, {1}) -> {2}", login, system, customer);
                return customer;
            }
        }

        /// <summary>
        /// Gives the center configuration's agent settings, with the intervals of
        /// agent-configuration.txt.
        /// </summary>
        public AgentConfiguration GetAgentConfiguration(int accountID)
        {
            var centerConfiguration = new CenterConfiguration();
            foreach (string[] setting in readLines(AGENT_CONFIGURATION_FILE, '='))
            {
                TimeSpan value = TimeSpan.Parse(setting[1].Trim(), CultureInfo.InvariantCulture);
                switch (setting[0].Trim())
                {
                    case "AgentProcessingInterval":
                        centerConfiguration.AgentProcessingInterval = value;
                        break;
                    case "AgentDataRequestPollingInterval":
                        centerConfiguration.AgentDataRequestPollingInterval = value;
                        break;
                    case "AgentConfigurationRenewalInterval":
                        centerConfiguration.AgentConfigurationRenewalInterval = value;
                        break;
                    default:
                        throw new InvalidDataException("Unknown agent configuration setting: " + setting[0]);
                }
            }

            trace("GetAgentConfiguration({0})", accountID);
            return new AgentConfiguration(centerConfiguration);
        }

        /// <summary>
        /// Reads a configuration set; null when there is no such set.
        /// </summary>
        public ConfigurationSet GetConfigurationSet(int configurationSetID)
        {
            string file = path(string.Format(CultureInfo.InvariantCulture, "configuration-set-{0}.xml",
                configurationSetID == ConfigurationSetData.DefaultID ? "default" : configurationSetID.ToString(CultureInfo.InvariantCulture)));
            trace("GetConfigurationSet({0})", configurationSetID);
            if (!File.Exists(file))
            {
                return null;
            }

            var document = new XmlDocument { XmlResolver = null };
            document.Load(file);
            XmlElement root = document.DocumentElement;
            var data = new ConfigurationSetData(configurationSetID, root.GetAttribute("name"),
                (AgentOperationMode)Enum.Parse(typeof(AgentOperationMode), root.GetAttribute("operationMode")),
                DayTimeFrameCollection.Deserialize(root.GetAttribute("schedule")),
                (BinaryDataUploadMode)Enum.Parse(typeof(BinaryDataUploadMode), root.GetAttribute("uploadMode")),
                64, false);

            var configurationSet = new ConfigurationSet(data);
            configurationSet.SetAgentPluginConfiguration(root.GetElementsByTagName("plugin").Cast<XmlElement>()
                .Select(plugin => new AgentPluginConfigurationRaw(int.Parse(plugin.GetAttribute("id"), CultureInfo.InvariantCulture),
                    configurationSetID, int.Parse(plugin.GetAttribute("pluginID"), CultureInfo.InvariantCulture), plugin.InnerText.Trim()))
                .ToList());
            return configurationSet;
        }

        /// <summary>
        /// Gives the account's data requests in the given status.
        /// </summary>
        public IList<DataRequestData> GetDataRequestsByStatus(int accountID, DataRequestStatus status)
        {
            lock (_syncRoot)
            {
                var requests = new List<DataRequestData>();
                foreach (string[] fields in readLines(DATA_REQUESTS_FILE))
                {
                    if (int.Parse(fields[1], CultureInfo.InvariantCulture) == accountID
                        && (DataRequestStatus)Enum.Parse(typeof(DataRequestStatus), fields[4]) == status)
                    {
                        requests.Add(new DataRequestData(int.Parse(fields[0], CultureInfo.InvariantCulture), accountID,
                            int.Parse(fields[2], CultureInfo.InvariantCulture), int.Parse(fields[3], CultureInfo.InvariantCulture),
                            status, DateTime.UtcNow, DateTime.UtcNow, fields.Length > 5 ? fields[5] : null, false));
                    }
                }

                trace("GetDataRequestsByStatus({0}, {1}) -> {2}", accountID, status, requests.Count);
                return requests;
            }
        }

        /// <summary>
        /// Records a data request's result as its status.
        /// </summary>
        public void ReportDataRequestResult(int dataRequestID, DataRequestStatus status)
        {
            lock (_syncRoot)
            {
                string[][] requests = readLines(DATA_REQUESTS_FILE);
                string[] request = requests.FirstOrDefault(fields => int.Parse(fields[0], CultureInfo.InvariantCulture) == dataRequestID);
                if (request == null)
                {
                    throw new ArgumentException("Unknown data request: " + dataRequestID);
                }

                request[4] = status.ToString();
                File.WriteAllLines(path(DATA_REQUESTS_FILE), requests.Select(fields => string.Join("\t", fields)).ToArray());
                trace("ReportDataRequestResult({0}, {1})", dataRequestID, status);
            }
        }

        /// <summary>
        /// Stores the data elements of a container in data/&lt;account ID&gt;.txt.
        /// </summary>
        public void StoreData(DataTransportContainer data)
        {
            lock (_syncRoot)
            {
                string directory = Path.Combine(path(DATA_DIRECTORY), data.AccountID.ToString(CultureInfo.InvariantCulture));
                var lines = new List<string>();
                foreach (DataElement element in data.DataElements)
                {
                    object value = element.Value;
                    byte[] bytes = value as byte[];
                    if (bytes != null)
                    {
                        Directory.CreateDirectory(directory);
                        string file = Path.Combine(directory, Directory.GetFiles(directory).Length + 1 + ".bin");
                        File.WriteAllBytes(file, bytes);
                        value = file;
                    }

                    lines.Add(string.Join("\t", new[]
                    {
                        element.Timestamp.ToString("o", CultureInfo.InvariantCulture), element.Source.Kind.ToString(),
                        element.Source.ID.ToString(CultureInfo.InvariantCulture), element.Name, Convert.ToString(value, CultureInfo.InvariantCulture),
                    }));
                }

                Directory.CreateDirectory(path(DATA_DIRECTORY));
                File.AppendAllLines(directory + ".txt", lines);
                trace("StoreData({0}) -> {1} elements", data.AccountID, lines.Count);
            }
        }

        /// <summary>
        /// Records the agent version of an account.
        /// </summary>
        public void ReportAgentVersion(int accountId, string version)
        {
            lock (_syncRoot)
            {
                List<string> lines = readLines(AGENTS_FILE).Where(fields => fields[0] != accountId.ToString(CultureInfo.InvariantCulture))
                    .Select(fields => string.Join("\t", fields)).ToList();
                lines.Add(string.Join("\t", accountId.ToString(CultureInfo.InvariantCulture), version, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)));
                File.WriteAllLines(path(AGENTS_FILE), lines);
                trace("ReportAgentVersion({0}, {1})", accountId, version);
            }
        }

        public IList<string> TakeZallabexUserMessagesToDisplay(int accountId)
        {
            throw new NotSupportedException();
        }

        public void PerformRemoteAction(int actionComponentID, ActionDataTransportContainer data)
        {
            throw new NotSupportedException();
        }

        public void NotifyAccountIsLoggedOff(int accountID)
        {
            throw new NotSupportedException();
        }

        public AgentUpdateManifest GetAgentUpdateManifest(int accountId)
        {
            throw new NotSupportedException();
        }

        public void Logon(LogonInfo logonInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gives how much of an uploaded file the center holds: not found before its first chunk,
        /// else in progress with the bytes received so far.
        /// </summary>
        public FileUploadState GetFileUploadState(int accountId, string fileName)
        {
            lock (_syncRoot)
            {
                var file = new FileInfo(uploadPath(accountId, fileName));
                FileUploadState state = file.Exists ? new FileUploadState(FileUploadStatus.InProgress, file.Length) : new FileUploadState(FileUploadStatus.NotFound, 0);
                trace("GetFileUploadState({0}, {1}) -> {2}", accountId, fileName, state);
                return state;
            }
        }

        /// <summary>
        /// Appends a chunk to an uploaded file in uploads/&lt;account ID&gt;/.
        /// </summary>
        public FileUploadState UploadFileChunk(int accountId, string fileName, byte[] chunk)
        {
            lock (_syncRoot)
            {
                string file = uploadPath(accountId, fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (var stream = new FileStream(file, FileMode.Append, FileAccess.Write))
                {
                    stream.Write(chunk, 0, chunk.Length);
                }

                var state = new FileUploadState(FileUploadStatus.InProgress, new FileInfo(file).Length);
                trace("UploadFileChunk({0}, {1}, {2} bytes) -> {3}", accountId, fileName, chunk.Length, state);
                return state;
            }
        }

        /// <summary>
        /// Gives the configuration of an agent component assigned to the account
        /// (plugin-&lt;component&gt;-&lt;account&gt;.xml, configured) or else the default one
        /// (plugin-&lt;component&gt;.xml, not configured); null when there is neither.
        /// </summary>
        public IAgentPluginConfiguration GetAssignedOrDefaultAgentComponentConfiguration(int accountID, AgentComponentID agentComponentID)
        {
            int componentID = (int)agentComponentID;
            string assigned = path(string.Format(CultureInfo.InvariantCulture, "plugin-{0}-{1}.xml", componentID, accountID));
            bool isAssigned = File.Exists(assigned);
            string file = isAssigned ? assigned : path(string.Format(CultureInfo.InvariantCulture, "plugin-{0}.xml", componentID));
            trace("GetAssignedOrDefaultAgentComponentConfiguration({0}, {1}) -> {2}", accountID, agentComponentID, File.Exists(file) ? Path.GetFileName(file) : "none");
            if (!File.Exists(file))
            {
                return null;
            }

            int configurationSetID = ConfigurationSetData.DefaultID;
            if (isAssigned)
            {
                string[] account = readLines(ACCOUNTS_FILE).FirstOrDefault(fields => fields.Length >= 5
                    && int.Parse(fields[2], CultureInfo.InvariantCulture) == accountID);
                if (account != null)
                {
                    configurationSetID = int.Parse(account[4], CultureInfo.InvariantCulture);
                }
            }

            var document = new XmlDocument { XmlResolver = null };
            document.Load(file);
            var raw = new AgentPluginConfigurationRaw(int.Parse(document.DocumentElement.GetAttribute("id"), CultureInfo.InvariantCulture),
                configurationSetID, componentID, document.DocumentElement.InnerText.Trim());
            IAgentPluginConfiguration configuration = raw.GetConfigurationInstance();
            ((PluginConfigurationBase)configuration).IsConfigured = isAssigned;
            return configuration;
        }

        public void ReportUserPermissionToRunCeAgent(int accountId, bool permission)
        {
            throw new NotSupportedException();
        }

        public IList<PluginData> GetActionPlugins()
        {
            throw new NotSupportedException();
        }

        public void PerformRemoteAction(int accountID, DateTimeOffset timestamp, PluginData componentData, ActionConfigurationBase actionConfig,
            IEnumerable<DataElement> actionData, ActionSource source)
        {
            throw new NotSupportedException();
        }

        public void PerformRemoteAction(PluginData componentData, ActionDataTransportContainer data)
        {
            throw new NotSupportedException();
        }

        public void AppendLoggingEvent(LoggingEvent loggingEvent)
        {
            throw new NotSupportedException();
        }

        public AgentConfiguration GetAgentConfiguration()
        {
            throw new NotSupportedException();
        }

        private string path(string name)
        {
            return Path.Combine(_dataDirectory, name);
        }

        private string uploadPath(int accountId, string fileName)
        {
            return Path.Combine(path(UPLOADS_DIRECTORY), accountId.ToString(CultureInfo.InvariantCulture), fileName);
        }

        /// <summary>
        /// The lines of a data file split into fields, without empty and '#' comment lines; none
        /// when the file is missing.
        /// </summary>
        private string[][] readLines(string name, char separator = '\t')
        {
            string file = path(name);
            if (!File.Exists(file))
            {
                return new string[0][];
            }

            return File.ReadAllLines(file)
                .Where(line => line.Trim().Length > 0 && !line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                .Select(line => separator == '=' ? line.Split(new[] { separator }, 2) : line.Split(separator))
                .ToArray();
        }

        private static void trace(string format, params object[] args)
        {
            Console.WriteLine("[CECenter] " + string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
