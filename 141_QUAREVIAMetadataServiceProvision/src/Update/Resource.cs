using System.Globalization;
using System.Resources;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Messages of the update processors, read by key from Resource.resx beside this file.
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// Keys of the messages; each names a string in Resource.resx.
        /// </summary>
        internal enum MessageKey
        {
            ExecuteProcessor_Init_FileName
        }

        private static readonly MessageLookup _resourceManager = new MessageLookup();

        /// <summary>
        /// Gets the messages, indexed by key in the current UI culture.
        /// </summary>
        internal static MessageLookup ResourceManager
        {
            get { return _resourceManager; }
        }

        /// <summary>
        /// Reads a message of Resource.resx by its key.
        /// </summary>
        internal sealed class MessageLookup
        {
            private readonly ResourceManager _resources =
                new ResourceManager("QUAREVIA.Metadata.Service.Provisioning.Update.Resource", typeof(Resource).Assembly);

            /// <summary>
            /// Gets the message of the given key.
            /// </summary>
            internal string this[MessageKey key]
            {
                get { return _resources.GetString(key.ToString(), CultureInfo.CurrentUICulture); }
            }
        }
    }
}
