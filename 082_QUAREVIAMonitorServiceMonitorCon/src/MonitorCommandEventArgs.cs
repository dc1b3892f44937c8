using QUAREVIA.Framework.Core.Utility;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Provides data for Monitor command event.
    /// </summary>
    public sealed class MonitorCommandEventArgs : EventArgs
    {
        public MonitorCommandEventArgs(MonitorCommand command, MonitorContextInfo contextInfo)
        {
            // Only this single-context form rejects a null context. The list form below checks the
            // sequence but not its items.
            QUAREVIAUtils.VerifyArgumentNotNull(contextInfo, "contextInfo");
            Command = command;
            // The single context is wrapped in a one-item list so handlers always read
            // AffectedContexts the same way.
            var affectedContexts = new List<MonitorContextInfo>(1);
            affectedContexts.Add(contextInfo);
            AffectedContexts = affectedContexts;
        }

        /// <summary>
        /// The sequence is stored, not copied here, and an empty sequence is accepted.
        /// </summary>
        public MonitorCommandEventArgs(MonitorCommand command, IEnumerable<MonitorContextInfo> affectedContexts)
        {
            Command = command;
            AffectedContexts = QUAREVIAUtils.EnsureArgumentNotNull(affectedContexts, "affectedContexts");
        }

        /// <summary>
        /// Monitor command.
        /// </summary>
        public MonitorCommand Command { get; private set; }

        /// <summary>
        /// Affected contexts.
        /// </summary>
        public IEnumerable<MonitorContextInfo> AffectedContexts { get; private set; }

        /// <summary>
        /// A value indicates if the command event is handled.
        /// </summary>
        public bool IsHandled { get; set; }
    }
}
