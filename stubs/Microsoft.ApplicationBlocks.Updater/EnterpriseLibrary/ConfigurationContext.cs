// Stand-in for Enterprise Library's ConfigurationContext
// (Microsoft.Practices.EnterpriseLibrary.Configuration): the configuration sections read so far,
// kept until the context is disposed.

using System;
using System.Collections.Generic;

namespace Microsoft.Practices.EnterpriseLibrary.Configuration
{
    /// <summary>
    /// A cache of configuration sections.
    /// </summary>
    public sealed class ConfigurationContext : IDisposable
    {
        private readonly Dictionary<string, object> _sections = new Dictionary<string, object>();

        /// <summary>
        /// The section called <paramref name="sectionName"/>, read by <paramref name="read"/> the
        /// first time it is asked for.
        /// </summary>
        internal T GetSection<T>(string sectionName, Func<T> read)
        {
            lock (_sections)
            {
                object section;
                if (!_sections.TryGetValue(sectionName, out section))
                {
                    section = read();
                    _sections.Add(sectionName, section);
                }
                return (T)section;
            }
        }

        /// <summary>
        /// Drops the sections read; the next context reads the configuration afresh.
        /// </summary>
        public void Dispose()
        {
            lock (_sections)
            {
                _sections.Clear();
            }
            ConfigurationManager.Release(this);
        }
    }
}
