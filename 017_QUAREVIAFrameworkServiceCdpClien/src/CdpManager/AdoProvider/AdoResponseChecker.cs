/*
 * Tracks the outcome of successive ADO responses. Check stores the latest error description and
 * returns whether the latest status was OK. It acts further only when the error code differs from
 * the previous call. On such a change it logs process memory when entering or leaving the
 * low-memory error, and it sends a system message for codes in the reported-errors table, so a
 * repeated error is sent only once.
 */
using ADODB;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClient.Resources;
using System.Collections.Generic;
using System.Diagnostics;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed class AdoResponseChecker
    {
        public AdoResponseChecker(ISystemMessageSender systemMessageSender)
        {
            _systemMessageSender = systemMessageSender;
            _lastErrorCode = null;
            _lastErrorDescription = null;

            _reportedErrors = new Dictionary<int, string>
            {
                { LOW_MEMORY_RESOURCES_ERROR_CODE, CdpErrors.LowMemoryResources }
            };
        }

        public string LastErrorDescription
        {
            [DebuggerStepThrough]
            get { return _lastErrorDescription; }
        }

        /// <summary>
        /// Example: statuses OK, 782, 782, OK give codes null, 782, 782, null and return true,
        /// false, false, true. Only the second call sends the low-memory message and logs
        /// exhaustion, the third does nothing extra, and the fourth logs recovery.
        /// </summary>
        public bool Check(EventStatusEnum adStatus, Error pError)
        {
            int? currentErrorCode;
            if (adStatus == EventStatusEnum.adStatusOK)
            {
                currentErrorCode = null;
                // The description is refreshed on every call, even when the code is unchanged.
                _lastErrorDescription = null;
            }
            else
            {
                currentErrorCode = AdoErrorConverter.ToInt(pError);
                _lastErrorDescription = AdoErrorConverter.ToString(pError);
            }

            if (_lastErrorCode != currentErrorCode)
            {
                logMemoryInfoIfNeeded(currentErrorCode);
                trackErrorIfReported(currentErrorCode);
                _lastErrorCode = currentErrorCode;
            }

            // At this point the stored code always equals the current one, so this reports the
            // current status.
            return _lastErrorCode == null;
        }

        void trackErrorIfReported(int? errorCode)
        {
            string reportedErrorDescription;
            if (errorCode != null && 
                _reportedErrors.TryGetValue((int)errorCode, out reportedErrorDescription))
            {
                _systemMessageSender.Send(reportedErrorDescription);
            }
        }

        void logMemoryInfoIfNeeded(int? errorCode)
        {
            if (_lastErrorCode == LOW_MEMORY_RESOURCES_ERROR_CODE ||
                errorCode == LOW_MEMORY_RESOURCES_ERROR_CODE)
            {
                // Entering the low-memory code logs exhaustion; leaving it logs recovery.
                var logMessage = _lastErrorCode == LOW_MEMORY_RESOURCES_ERROR_CODE ? "Memory recovery." : "Memory exhaustion.";
                Log.Info("[CdpResponseChecker.logMemoryInfoIfNeeded] {0} Process memory info: {1}", logMessage, MemoryMonitor.GetProcessMemoryInfo());
            }
        }

        const int LOW_MEMORY_RESOURCES_ERROR_CODE = 782;

        readonly IDictionary<int, string> _reportedErrors;
        readonly ISystemMessageSender _systemMessageSender;

        int? _lastErrorCode;
        string _lastErrorDescription;
    }
}
