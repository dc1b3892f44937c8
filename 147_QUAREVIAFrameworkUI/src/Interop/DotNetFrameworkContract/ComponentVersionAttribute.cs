using System;

namespace QUAREVIA.Framework.Interop.DotNetFrameworkContract
{
    /// <summary>
    /// Version of a component the host creates. The host compares it with the version it stored
    /// beside a component's archive, so a component whose archive layout changed gets a new version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ComponentVersionAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="version">Version as "major.minor".</param>
        public ComponentVersionAttribute(string version)
        {
            Version = version;
        }

        /// <summary>
        /// Version as "major.minor".
        /// </summary>
        public string Version { get; private set; }
    }
}
