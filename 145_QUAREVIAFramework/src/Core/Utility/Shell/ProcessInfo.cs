using System;

namespace QUAREVIA.Framework.Core.Utility.Shell
{
    /// <summary>
    /// Identifies a program by its process name and executable path; two infos are equal when
    /// their executable paths are (case-insensitively).
    /// </summary>
    public sealed class ProcessInfo
    {
        /// <summary>Creates the info.</summary>
        public ProcessInfo(string name, string executableFileFullPath)
        {
            Name = name;
            ExecutableFileFullPath = executableFileFullPath;
        }

        /// <summary>The process name.</summary>
        public string Name { get; private set; }

        /// <summary>The full path of the executable file.</summary>
        public string ExecutableFileFullPath { get; private set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var other = obj as ProcessInfo;
            return other != null
                && string.Equals(ExecutableFileFullPath, other.ExecutableFileFullPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return ExecutableFileFullPath == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(ExecutableFileFullPath);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, ExecutableFileFullPath);
        }
    }
}
