/*
 * Carries a downloaded agent package and its hash, both required, to UpdateDownloaded handlers; a
 * handler sets Handled to tell AgentUpdater the update was applied.
 */
using System;
using System.IO;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.AgentLauncher
{
    public sealed class AgentUpdateDownloadedEventArgs : EventArgs
    {
        public AgentUpdateDownloadedEventArgs(string hash, Stream package)
        {
            Hash = hash.EnsureArgumentNotNullOrEmpty("hash");
            Package = package.EnsureArgumentNotNull("package");
        }

        public string Hash { get; private set; }
        public Stream Package { get; private set; }
        public bool Handled { get; set; }
    }
}
