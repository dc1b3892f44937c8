using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a batch task key is not known.
    /// </summary>
    [Serializable]
    public class TaskNotFoundException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public TaskNotFoundException()
            : base("The task was not found.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public TaskNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected TaskNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
