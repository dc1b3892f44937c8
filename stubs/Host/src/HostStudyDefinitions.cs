// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// definitions of its studies (AutomationLib's study definition manager), read from Config/Studies.csv.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using AutomationLib;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's study definitions by type id; asking for one it does not define fails, naming it.
    /// </summary>
    public sealed class HostStudyDefinitions : ICQGStudyDefinitionManager
    {
        private readonly List<HostStudyDefinition> _definitions = new List<HostStudyDefinition>();

        /// <summary>
        /// Reads the definitions of the file (lines starting with ';' are comments): type id, name,
        /// abbreviation, outputs separated by '|', parameters "Name:Class:Type=Value" separated by '|'.
        /// </summary>
        public HostStudyDefinitions(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] f = line.Split(',');
                var parameters = new List<HostParameter>();
                foreach (string parameter in f[4].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = parameter.IndexOf('=');
                    string[] name = parameter.Substring(0, equals).Split(':');
                    int type = int.Parse(name[1], CultureInfo.InvariantCulture) | (int.Parse(name[2], CultureInfo.InvariantCulture) << 16);
                    parameters.Add(new HostParameter(name[0].Trim(), type, parameter.Substring(equals + 1)));
                }
                _definitions.Add(new HostStudyDefinition(new Guid(f[0].Trim()), f[1].Trim(), f[2].Trim(),
                    f[3].Split('|').Select(o => o.Trim()).ToArray(), parameters));
            }
        }

        /// <summary>The definition of that type id.</summary>
        public HostStudyDefinition Get(Guid typeId)
        {
            HostStudyDefinition definition = _definitions.FirstOrDefault(d => d.TypeId == typeId);
            if (definition == null)
            {
                throw new ArgumentException(string.Format("The host stand-in defines no study {0}.", typeId), "typeId");
            }
            return definition;
        }

        /// <summary>The definition of that abbreviation, or null where the host defines none.</summary>
        public HostStudyDefinition Find(string abbreviation)
        {
            return _definitions.FirstOrDefault(d => string.Equals(d.Abbreviation, abbreviation, StringComparison.OrdinalIgnoreCase));
        }

        /// <inheritdoc />
        public object GetStudyDefinitionByGUID(string guid)
        {
            return Get(new Guid(guid));
        }
    }
}
