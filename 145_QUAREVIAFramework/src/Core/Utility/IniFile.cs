using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Reads and writes a Windows INI file (such as quarevia.ini), which is shared with the native
    /// client, so the file is read again on every access:
    /// <list type="bullet">
    /// <item><c>[Section]</c> lines open a section; <c>key=value</c> lines belong to the last
    /// section; lines starting with ';' and lines before the first section are ignored.</item>
    /// <item>Section and key names match case-insensitively; the first occurrence wins.</item>
    /// <item>Names and values are trimmed, and a value enclosed in a matching pair of quotes loses
    /// them.</item>
    /// <item>A value starting with one of <see cref="DefaultValueMarkers"/> was written as a
    /// default (<see cref="IniFileOptions.CreateDefaultMissingResources"/>); reads return it
    /// without the marker.</item>
    /// <item>Writing replaces the key's line, or adds it after the last entry of its section, or
    /// adds the section at the end; every other line stays as it is.</item>
    /// </list>
    /// </summary>
    public class IniFile
    {
        /// <summary>First characters that mark a value written as a default rather than chosen by the user.</summary>
        public static readonly char[] DefaultValueMarkers = { '~' };

        private const string TRUE_TEXT = "1";
        private const string FALSE_TEXT = "0";

        private readonly string _fullName;
        private readonly object _syncRoot = new object();

        /// <summary>Opens the file at <paramref name="fileName"/>; it need not exist until it is written.</summary>
        public IniFile(string fileName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(fileName, "fileName");
            _fullName = Path.GetFullPath(fileName);
        }

        /// <summary>The full path of the file.</summary>
        public string FullName
        {
            get { return _fullName; }
        }

        /// <summary>
        /// The value of <paramref name="key"/> in <paramref name="section"/>, at most
        /// <paramref name="maxLength"/> characters long, or <paramref name="defaultValue"/> when the
        /// key is missing (see <see cref="IniFileOptions"/>).
        /// </summary>
        public string ReadValue(string section, string key, string defaultValue = null,
            IniFileOptions options = IniFileOptions.None, int maxLength = int.MaxValue)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(section, "section");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(key, "key");

            if ((options & IniFileOptions.LicanceSignatureRequired) != 0)
            {
                if ((options & IniFileOptions.NoOut) == 0)
                {
                    Log.Debug("[IniFile.ReadValue] [{0}] {1} in {2} requires a licence signature; the default is used.", section, key, _fullName);
                }
                return defaultValue;
            }

            string value;
            lock (_syncRoot)
            {
                if (!tryGetValue(readLines(), section, key, out value))
                {
                    if ((options & IniFileOptions.CreateDefaultMissingResources) != 0)
                    {
                        writeValue(section, key, DefaultValueMarkers[0] + (defaultValue ?? string.Empty));
                    }
                    if ((options & IniFileOptions.NoOut) == 0)
                    {
                        Log.Debug("[IniFile.ReadValue] [{0}] {1} is missing in {2}; the default is used.", section, key, _fullName);
                    }
                    return defaultValue;
                }
            }

            if (value.Length > 0 && Array.IndexOf(DefaultValueMarkers, value[0]) >= 0)
            {
                value = value.Substring(1);
            }
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        /// <summary>
        /// The value of <paramref name="key"/> as a boolean ("1"/"0", "true"/"false", "yes"/"no",
        /// "on"/"off"), or <paramref name="defaultValue"/> when the key is missing or empty. Other
        /// text throws <see cref="FormatException"/>.
        /// </summary>
        public bool ReadBoolValue(string section, string key, bool defaultValue = false, IniFileOptions options = IniFileOptions.None)
        {
            string value = ReadValue(section, key, defaultValue ? TRUE_TEXT : FALSE_TEXT, options);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            switch (value.ToLowerInvariant())
            {
                case "1":
                case "true":
                case "yes":
                case "on":
                    return true;
                case "0":
                case "false":
                case "no":
                case "off":
                    return false;
                default:
                    throw new FormatException(SafeFormatter.SafeFormat("[{0}] {1} in {2} is not a boolean: '{3}'.", section, key, _fullName, value));
            }
        }

        /// <summary>
        /// The value of <paramref name="key"/> as an integer, or <paramref name="defaultValue"/> when
        /// the key is missing or empty. Other text throws <see cref="FormatException"/>.
        /// </summary>
        public int ReadIntValue(string section, string key, int defaultValue, IniFileOptions options)
        {
            string value = ReadValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture), options);
            return string.IsNullOrEmpty(value) ? defaultValue : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>Sets <paramref name="key"/> in <paramref name="section"/> to <paramref name="value"/>, creating the file when needed.</summary>
        public void WriteValue(string section, string key, string value)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(section, "section");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(key, "key");

            lock (_syncRoot)
            {
                writeValue(section, key, value ?? string.Empty);
            }
        }

        /// <summary>The names of the sections, in file order.</summary>
        public string[] GetSections()
        {
            var sections = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            lock (_syncRoot)
            {
                foreach (string line in readLines())
                {
                    string section;
                    if (tryParseSection(line, out section) && seen.Add(section))
                    {
                        sections.Add(section);
                    }
                }
            }
            return sections.ToArray();
        }

        /// <summary>
        /// The keys of <paramref name="section"/> with their values as written (default markers
        /// kept); empty when there is no such section. Keys match case-insensitively.
        /// </summary>
        public IDictionary<string, string> GetKeysAndValues(string section)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(section, "section");

            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (_syncRoot)
            {
                string current = null;
                foreach (string line in readLines())
                {
                    string name;
                    if (tryParseSection(line, out name))
                    {
                        current = name;
                        continue;
                    }

                    string key;
                    string value;
                    if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                        && tryParseEntry(line, out key, out value) && !result.ContainsKey(key))
                    {
                        result.Add(key, value);
                    }
                }
            }
            return result;
        }

        private List<string> readLines()
        {
            var lines = new List<string>();
            if (File.Exists(_fullName))
            {
                lines.AddRange(File.ReadAllLines(_fullName, Encoding.Default));
            }
            return lines;
        }

        private static bool tryGetValue(List<string> lines, string section, string key, out string value)
        {
            string current = null;
            foreach (string line in lines)
            {
                string name;
                if (tryParseSection(line, out name))
                {
                    current = name;
                    continue;
                }

                string entryKey;
                string entryValue;
                if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && tryParseEntry(line, out entryKey, out entryValue)
                    && string.Equals(entryKey, key, StringComparison.OrdinalIgnoreCase))
                {
                    value = entryValue;
                    return true;
                }
            }

            value = null;
            return false;
        }

        private void writeValue(string section, string key, string value)
        {
            List<string> lines = readLines();
            string newLine = key + "=" + value;

            int sectionStart = -1;
            int lastEntry = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string name;
                if (tryParseSection(lines[i], out name))
                {
                    if (sectionStart >= 0)
                    {
                        break;
                    }
                    if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionStart = i;
                        lastEntry = i;
                    }
                    continue;
                }

                if (sectionStart < 0)
                {
                    continue;
                }

                string entryKey;
                string entryValue;
                if (tryParseEntry(lines[i], out entryKey, out entryValue))
                {
                    if (string.Equals(entryKey, key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = newLine;
                        writeLines(lines);
                        return;
                    }
                    lastEntry = i;
                }
            }

            if (sectionStart >= 0)
            {
                lines.Insert(lastEntry + 1, newLine);
            }
            else
            {
                if (lines.Count > 0 && lines[lines.Count - 1].Trim().Length > 0)
                {
                    lines.Add(string.Empty);
                }
                lines.Add("[" + section + "]");
                lines.Add(newLine);
            }
            writeLines(lines);
        }

        private void writeLines(List<string> lines)
        {
            string directory = Path.GetDirectoryName(_fullName);
            if (!string.IsNullOrEmpty(directory))
            {
                DirectoryUtil.EnsureDirectoryExists(directory);
            }
            File.WriteAllLines(_fullName, lines.ToArray(), Encoding.Default);
        }

        private static bool tryParseSection(string line, out string name)
        {
            string trimmed = line.Trim();
            int end = trimmed.IndexOf(']');
            if (trimmed.StartsWith("[", StringComparison.Ordinal) && end > 0)
            {
                name = trimmed.Substring(1, end - 1).Trim();
                return true;
            }

            name = null;
            return false;
        }

        private static bool tryParseEntry(string line, out string key, out string value)
        {
            string trimmed = line.Trim();
            int separator = trimmed.IndexOf('=');
            if (trimmed.StartsWith(";", StringComparison.Ordinal) || separator <= 0)
            {
                key = null;
                value = null;
                return false;
            }

            key = trimmed.Substring(0, separator).Trim();
            value = trimmed.Substring(separator + 1).Trim();
            if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
            {
                value = value.Substring(1, value.Length - 2);
            }
            return key.Length > 0;
        }
    }
}
