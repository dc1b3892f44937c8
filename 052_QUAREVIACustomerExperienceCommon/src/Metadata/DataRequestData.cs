using System;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.DataContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.Domain.Data;
using System.ComponentModel;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Services.AgentService.Contracts;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents single data request of an account.
    /// </summary>
    [Serializable]
    public class DataRequestData
    {
        /// <summary>
        /// Fallback caption used when a plugin or request cannot be resolved, e.g. plugin 7 gives
        /// "&lt;Not Found [7]&gt;".
        /// </summary>
        private const string NOT_FOUND_CAPTION_PATTERN = "<Not Found [{0}]>";

        private int _id;
        private readonly int _accountID;
        private readonly int _pluginID;
        private readonly string _pluginTypeName;
        private Type _pluginType;
        private string _pluginName;
        private readonly int _requestID;
        private string _requestName;
        private readonly DataRequestStatus _status;
        private readonly DateTime? _issueTimestamp;
        private readonly DateTime? _statusTimestamp;
        private string _xmlData;
        private readonly bool _isActionHistoryDataExists;

        /// <summary>
        /// Constructor for rows loaded from storage; the chained constructor sets account, plugin
        /// and request IDs first.
        /// </summary>
        public DataRequestData(int id, int accountID, int pluginID, int requestID,
            DataRequestStatus status, DateTime issueTimestamp, DateTime statusTimestamp, string xmlData, 
            bool isActionHistoryDataExists) :
            this(accountID, pluginID, requestID)
        {
            _id = id;
            _status = status;
            _issueTimestamp = issueTimestamp;
            _statusTimestamp = statusTimestamp;
            _xmlData = xmlData;

            // The plugin is looked up by ID here; only its type name is kept, which keeps the
            // object serializable.
            BaseAgentPlugin agentPlugin = ComponentRegister.GetAgentComponent(pluginID, false);
            // An unknown plugin ID leaves the type name null, so PluginType, PluginName and
            // RequestName fall back to the not-found captions.
            _pluginTypeName = agentPlugin == null ? null : Util.GetNonstrictAssemblyQualifiedName(agentPlugin.GetType());
            _isActionHistoryDataExists = isActionHistoryDataExists;
        }

        /// <summary>
        /// Constructor for new requests; the configuration is immediately serialized into XmlData
        /// through the property setter.
        /// </summary>
        public DataRequestData(int accountID, int pluginID, int requestID, object config):
            this(accountID, pluginID, requestID)
        {
            Configuration = config;
        }

        /// <summary>
        /// Leaves ID at zero, status at its default and both timestamps null.
        /// </summary>
        public DataRequestData(int accountID, int pluginID, int requestID)
        {
            _accountID = accountID;
            _pluginID = pluginID;
            _requestID = requestID;
        }

        /// <summary>
        /// Gets or sets the ID of the data request.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets the account ID.
        /// </summary>
        public int AccountID
        {
            get { return _accountID; }
        }

        /// <summary>
        /// Gets the ID of an agent plugin.
        /// </summary>
        public int PluginID
        {
            get { return _pluginID; }
        }

        /// <summary>
        /// Gets the type of a plugin created on demand.
        /// </summary>
        [DbIgnore]
        public Type PluginType
        {
            get
            {
                // The resolved type is cached, but a failed lookup is not, so it is retried on
                // each read while it stays null.
                if (_pluginType == null)
                {
                    if (string.IsNullOrEmpty(_pluginTypeName))
                    {
                        return null;
                    }
                    // Resolution does not throw on failure; a type name that cannot be loaded
                    // yields null.
                    _pluginType = Type.GetType(_pluginTypeName, false);
                }
                return _pluginType;
            }
        }

        /// <summary>
        /// Gets a name of an agent plugin.
        /// </summary>
        [DbIgnore]
        public string PluginName
        {
            get
            {
                // Set to the not-found caption first, so the value is never null and is computed
                // only once.
                if (_pluginName == null)
                {
                    _pluginName = string.Format(NOT_FOUND_CAPTION_PATTERN, _pluginID);
                    if (PluginType != null)
                    {
                        // A missing descriptor keeps the not-found caption.
                        ComponentDescriptor pluginDescriptor = ComponentRegister.GetComponentDescriptor(PluginType, false);
                        if (pluginDescriptor != null)
                        {
                            _pluginName = pluginDescriptor.DisplayName;
                        }
                    }
                }
                return _pluginName;
            }
        }

        /// <summary>
        /// Gets the ID of data request.
        /// </summary>
        public int RequestID
        {
            get { return _requestID; }
        }

        /// <summary>
        /// Gets a name of a data request.
        /// </summary>
        [DbIgnore]
        public string RequestName
        {
            get
            {
                if (_requestName == null)
                {
                    // The caption is cached even when resolution fails, so a plugin registered
                    // later is not picked up by this instance.
                    _requestName = string.Format(NOT_FOUND_CAPTION_PATTERN, _requestID);
                    DataRequest dataRequest;
                    if (PluginType != null && BaseAgentPlugin.TryGetDataRequest(
                        PluginType, RequestID, out dataRequest))
                    {
                        _requestName = dataRequest.Name;
                    }
                }
                return _requestName;
            }
        }

        /// <summary>
        /// Gets the status of a data request.
        /// </summary>
        [DbIgnore]
        public DataRequestStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Gets the name of data request status.
        /// </summary>
        [DbIgnore]
        public string StatusName
        {
            get { return EnumUtil.GetEnumDescription(_status); }
        }

        /// <summary>
        /// Gets the timestamp when request was created.
        /// </summary>
        [DbIgnore]
        public DateTime? IssueTimestamp
        {
            get { return _issueTimestamp; }
        }

        /// <summary>
        /// Gets the timestamp of the current status of a data request.
        /// </summary>
        [DbIgnore]
        public DateTime? StatusTimestamp
        {
            get { return _statusTimestamp; }
        }

        /// <summary>
        /// Gets the XML of the data request.
        /// </summary>
        public string XmlData
        {
            get { return _xmlData; }
        }

        [DbIgnore]
        public bool IsActionHistoryDataExists
        {
            get { return _isActionHistoryDataExists; }
        }
        
        /// <summary>
        /// Gets or sets the configuration of a data request.
        /// </summary>
        [DbIgnore]
        public virtual object Configuration
        {
            // The setter writes XmlData, which is exposed read-only, so this is the only way to
            // change it after construction.
            set 
            {
                _xmlData = XmlUtility.SerializeObject(value, null);
            }
            get
            {
                DataRequest dataRequest;
                // The configuration is deserialized again on every read; returns null if the
                // plugin type or request definition cannot be found.
                if (PluginType != null && BaseAgentPlugin.TryGetDataRequest(
                        PluginType, RequestID, out dataRequest))
                    return XmlUtility.DeserializeObject(dataRequest.ConfigurationType, XmlData, false);
                return null;
            }
        }

        /// <summary>
        /// Gets the string representation of the data request.
        /// </summary>
        /// <returns>
        /// Returns the string representation of the data request.
        /// </returns>
        public override string ToString()
        {
            // Uses the raw type name field so printing never triggers plugin type resolution.
            return string.Format("ID='{0}'; AccountID='{1}'; PluginTypeName='{2}'; RequestID='{3}'",
                ID, AccountID, _pluginTypeName, RequestID);
        }

        /// <summary>
        /// Gets a value indicating whether status of the data request can be reset.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if status can be reseted; otherwise returns <c>false</c>.
        ///</returns>
        public bool CanReset()
        {
            return CanReset(Status);
        }

        /// <summary>
        /// Gets a value indicating whether status of the data request can be reset.
        /// </summary>
        /// <param name="status">
        /// Status of the data request.
        /// </param>
        /// <returns>
        /// Returns <c>true</c> if status can be reseted; otherwise returns <c>false</c>.
        /// </returns>
        public static bool CanReset(DataRequestStatus status)
        {
            // Outside production mode any status may be reset; in production only Success or Error
            // qualify.
            return !Util.ProductionMode ||
                (status == DataRequestStatus.Success || status == DataRequestStatus.Error);
        }

    }
}
