/*
 * Persists two launcher settings, the agent hash and the agent binary directory, as indented XML.
 * Restore loads an instance from a file, falls back to defaults with a warning when nothing can be
 * read, and remembers the path. Save writes back to that same path after creating its directory,
 * so Save relies on the instance having come from Restore.
 */
using System.Xml;
using System.Xml.Serialization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;
using Path = System.IO.Path;

namespace QUAREVIA.CustomerExperience.AgentLauncher
{
    public sealed class AgentLauncherPrivateData
    {
        public AgentLauncherPrivateData()
        {}

        public string AgentHash { get; set; }
        public string AgentBinDirectory { get; set; }

        public void Save()
        {
            XmlWriterSettings xmlSettings = new XmlWriterSettings { Indent = true };
            DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(_filePath));
            XmlUtility.SerializeObjectToFile(this, _filePath, xmlSettings);
        }

        public static AgentLauncherPrivateData Restore(string filePath)
        {
            AgentLauncherPrivateData instance = XmlUtility.DeserializeObjectFromFile<AgentLauncherPrivateData>(filePath, false);
            if (instance == null)
            {
                Log.Warn("Failed to restore Agent Launcher private data from file '{0}'. Using default values.", filePath);
                instance = new AgentLauncherPrivateData();
            }

            instance._filePath = filePath;

            return instance;
        }

        /// <summary>
        /// Set only by Restore; an instance made with the constructor alone has no target path.
        /// </summary>
        private string _filePath;
    }
}
