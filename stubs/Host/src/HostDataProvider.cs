// Stand-in for the native host application (not part of this code and not rebuilt): the host's data
// provider behind ADODB, which answers the CDP requests of the client. The stand-in answers the
// enablement requests from a data file and no other request.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

using ADODB;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The data provider the CDP client (017) opens by name: "Request Enablement group G bit B, ..."
    /// is answered with one row holding one flag per enablement, read from Config/CdpData.ini
    /// (section [Enablements], key "group G bit B", 1 or 0; a missing key is 0); the enablement
    /// "change_timestamp" is the time the file was last changed. "request sysinfo NAME ..." is
    /// answered with one row holding the integer of each name the section [SysInfo] holds. Any
    /// other request ends in an error.
    /// </summary>
    public sealed class HostDataProvider : IDisposable
    {
        /// <summary>The name the CDP client opens its connection with.</summary>
        public const string PROVIDER_NAME = "QUAREVIAOleDBProvider.QUAREVIAOleDBProvider";

        private const string ENABLEMENTS_SECTION = "Enablements";
        private const string SYS_INFO_SECTION = "SysInfo";
        private const int NOT_SERVED_ERROR_CODE = 1;

        private static readonly Regex SysInfoRequest = new Regex(@"^\s*request\s+sysinfo\s+(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex EnablementRequest = new Regex(@"^\s*Request\s+Enablement\s", RegexOptions.IgnoreCase);
        private static readonly Regex EnablementId = new Regex(@"group\s+(\d+)\s+bit\s+(\d+)|change_timestamp", RegexOptions.IgnoreCase);
        private const string CHANGE_TIMESTAMP_ID = "change_timestamp";

        private readonly IniFile _data;
        private readonly string _dataFileName;

        /// <summary>
        /// Registers the provider over the data of the file at <paramref name="dataFileName"/>.
        /// </summary>
        public HostDataProvider(string dataFileName)
        {
            _dataFileName = dataFileName;
            _data = new IniFile(dataFileName);
            ConnectionClass.RegisterProvider(PROVIDER_NAME, answer);
        }

        /// <summary>
        /// Removes the provider.
        /// </summary>
        public void Dispose()
        {
            ConnectionClass.RegisterProvider(PROVIDER_NAME, null);
        }

        private Error answer(string commandText, Recordset recordset)
        {
            Match sysInfo = SysInfoRequest.Match(commandText);
            if (sysInfo.Success)
            {
                return answerSysInfo(commandText, sysInfo.Groups[1].Value, recordset);
            }

            if (!EnablementRequest.IsMatch(commandText))
            {
                Log.Warn("[HostDataProvider.answer] Not served by the stand-in: '{0}'.", commandText);
                return new Error(string.Format("The request '{0}' is not served.", commandText), NOT_SERVED_ERROR_CODE);
            }

            var values = new List<object>();
            foreach (Match id in EnablementId.Matches(commandText))
            {
                if (!id.Groups[1].Success)
                {
                    recordset.Fields.Append(CHANGE_TIMESTAMP_ID);
                    values.Add(File.GetLastWriteTime(_dataFileName));
                    continue;
                }

                string key = string.Format(CultureInfo.InvariantCulture, "group {0} bit {1}", id.Groups[1].Value, id.Groups[2].Value);
                recordset.Fields.Append(key);
                values.Add(_data.ReadValue(ENABLEMENTS_SECTION, key, "0") == "1");
            }

            recordset.AddNew(values.ToArray());
            return null;
        }

        private Error answerSysInfo(string commandText, string names, Recordset recordset)
        {
            var values = new List<object>();
            foreach (string name in names.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string value = _data.ReadValue(SYS_INFO_SECTION, name, null);
                if (value != null)
                {
                    recordset.Fields.Append(name);
                    values.Add(int.Parse(value, CultureInfo.InvariantCulture));
                }
            }

            if (values.Count == 0)
            {
                Log.Warn("[HostDataProvider.answerSysInfo] Not served by the stand-in: '{0}'.", commandText);
                return new Error(string.Format("The request '{0}' is not served.", commandText), NOT_SERVED_ERROR_CODE);
            }

            recordset.AddNew(values.ToArray());
            return null;
        }
    }
}
