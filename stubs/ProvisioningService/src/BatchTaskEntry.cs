// Stand-in for the provisioning web service: a batch task as the service records it.

using System.Collections.Generic;

namespace QUAREVIA.ProvisioningService
{
    /// <summary>
    /// A batch task started by a system: what started it, the events reported and whether it ended.
    /// </summary>
    public sealed class BatchTaskEntry
    {
        private readonly List<string> _events = new List<string>();

        /// <summary>Creates a running task.</summary>
        public BatchTaskEntry(int key, int systemKey, int dqEventHistoryKey, int taskType, int? entityKey)
        {
            Key = key;
            SystemKey = systemKey;
            DQEventHistoryKey = dqEventHistoryKey;
            TaskType = taskType;
            EntityKey = entityKey;
        }

        /// <summary>The task key.</summary>
        public int Key { get; private set; }

        /// <summary>The system that runs the task.</summary>
        public int SystemKey { get; private set; }

        /// <summary>The data-quality event the task handles.</summary>
        public int DQEventHistoryKey { get; private set; }

        /// <summary>The task type.</summary>
        public int TaskType { get; private set; }

        /// <summary>The entity the task works on, if any.</summary>
        public int? EntityKey { get; private set; }

        /// <summary>The events reported, each "description" or "description: status report".</summary>
        public List<string> Events
        {
            get { return _events; }
        }

        /// <summary>Whether the task has ended.</summary>
        public bool Ended { get; set; }
    }
}
