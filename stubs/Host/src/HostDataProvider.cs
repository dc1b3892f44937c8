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
    /// is answered with one row holding one flag per enablement, read from Config/Enablements.ini
    /// (section [Enablements], key "group G bit B", 1 or 0; a missing key is 0); the enablement
    /// "change_timestamp" is the time the file was last changed. Any other request ends in an error.
    /// </summary>
    public sealed class HostDataProvider : IDisposable
    {
        /// <summary>The name the CDP client opens its connection with.</summary>
        public const string PROVIDER_NAME = "QUAREVIAOleDBProvider.QUAREVIAOleDBProvider";

        private const string ENABLEMENTS_SECTION = "Enablements";
        private const int NOT_SERVED_ERROR_CODE = 1;

        private static readonly Regex EnablementRequest = new Regex(@"^\s*Request\s+Enablement\s", RegexOptions.IgnoreCase);
        private static readonly Regex EnablementId = new Regex(@"group\s+(\d+)\s+bit\s+(\d+)|change_timestamp", RegexOptions.IgnoreCase);
        private const string CHANGE_TIMESTAMP_ID = "change_timestamp";

        private readonly IniFile _enablements;
        private readonly string _enablementsFileName;

        /// <summary>
        /// Registers the provider over the enablements of the file at <paramref name="enablementsFileName"/>.
        /// </summary>
        public HostDataProvider(string enablementsFileName)
        {
            _enablementsFileName = enablementsFileName;
            _enablements = new IniFile(enablementsFileName);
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
                    values.Add(File.GetLastWriteTime(_enablementsFileName));
                    continue;
                }

                string key = string.Format(CultureInfo.InvariantCulture, "group {0} bit {1}", id.Groups[1].Value, id.Groups[2].Value);
                recordset.Fields.Append(key);
                values.Add(_enablements.ReadValue(ENABLEMENTS_SECTION, key, "0") == "1");
            }

            recordset.AddNew(values.ToArray());
            return null;
        }
    }
}
