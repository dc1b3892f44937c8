// Stand-in for the native host application (not part of this code and not rebuilt): the host's own
// store of the trading windows' keyboard shortcuts, a plain text file.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.UI.KeyboardShortcuts;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// A shortcuts file: one command a line, <c>&lt;command&gt; = &lt;keys&gt; [; read-only]</c>, where
    /// the keys are <c>None</c> or names of <see cref="Keys"/> joined by '+' (a number stands for
    /// bits without a name); empty lines and lines starting with '#' are comments. Writing a
    /// command replaces its line only, so the other lines and the comments stay as they are.
    /// </summary>
    public sealed class ShortcutsFile
    {
        private const string READ_ONLY_FLAG = "read-only";
        private const string NO_KEYS = "None";

        private readonly string _fileName;

        /// <summary>
        /// The file at <paramref name="fileName"/>.
        /// </summary>
        public ShortcutsFile(string fileName)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
        }

        /// <summary>
        /// The full name of the file.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Whether the file exists.
        /// </summary>
        public bool Exists
        {
            get { return File.Exists(_fileName); }
        }

        /// <summary>
        /// The commands with their shortcuts, in file order. A line that can't be read, or a
        /// command given twice, throws <see cref="InvalidDataException"/>.
        /// </summary>
        public ShortcutInfo[] Read()
        {
            var infos = new List<ShortcutInfo>();
            var commands = new HashSet<string>(StringComparer.Ordinal);
            string[] lines = File.ReadAllLines(_fileName);
            for (int i = 0; i < lines.Length; i++)
            {
                ShortcutInfo info;
                if (!tryParse(lines[i], i + 1, out info))
                {
                    continue;
                }

                if (!commands.Add(info.CommandName_))
                {
                    throw new InvalidDataException(string.Format("{0}({1}): command '{2}' is given twice.", _fileName, i + 1, info.CommandName_));
                }

                infos.Add(info);
            }

            return infos.ToArray();
        }

        /// <summary>
        /// Gives <paramref name="commandName"/> the keys <paramref name="shortcut"/>; the command
        /// must be in the file.
        /// </summary>
        public void Write(string commandName, uint shortcut)
        {
            string[] lines = File.ReadAllLines(_fileName);
            for (int i = 0; i < lines.Length; i++)
            {
                ShortcutInfo info;
                if (tryParse(lines[i], i + 1, out info) && info.CommandName_ == commandName)
                {
                    lines[i] = string.Format("{0} = {1}{2}", commandName, FormatKeys(shortcut), info.ReadOnly ? "; " + READ_ONLY_FLAG : string.Empty);
                    File.WriteAllLines(_fileName, lines);
                    return;
                }
            }

            throw new KeyNotFoundException(string.Format("Command '{0}' is not in {1}.", commandName, _fileName));
        }

        /// <summary>
        /// Makes this file a copy of <paramref name="source"/>.
        /// </summary>
        public void CopyFrom(ShortcutsFile source)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_fileName)));
            File.Copy(source._fileName, _fileName, true);
        }

        /// <summary>
        /// The text of keys: <c>None</c>, or the modifiers (Control, Shift, Alt) and the key joined by '+'.
        /// </summary>
        public static string FormatKeys(uint shortcut)
        {
            var keys = (Keys)shortcut;
            if (keys == Keys.None)
            {
                return NO_KEYS;
            }

            var parts = new List<string>();
            foreach (Keys modifier in new[] { Keys.Control, Keys.Shift, Keys.Alt })
            {
                if ((keys & modifier) == modifier)
                {
                    parts.Add(modifier.ToString());
                }
            }

            Keys keyCode = keys & Keys.KeyCode;
            if (keyCode != Keys.None)
            {
                parts.Add(Enum.IsDefined(typeof(Keys), keyCode) ? keyCode.ToString() : ((uint)keyCode).ToString(CultureInfo.InvariantCulture));
            }

            // Bits that are neither modifiers nor a key (mouse buttons) stay as a number.
            uint rest = shortcut & ~(uint)(Keys.KeyCode | Keys.Control | Keys.Shift | Keys.Alt);
            if (rest != 0)
            {
                parts.Add(rest.ToString(CultureInfo.InvariantCulture));
            }

            return string.Join("+", parts.ToArray());
        }

        /// <summary>
        /// The keys of a text of <see cref="FormatKeys"/>.
        /// </summary>
        public static uint ParseKeys(string text)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(text, "text");

            uint shortcut = 0;
            foreach (string part in text.Split('+').Select(part => part.Trim()))
            {
                uint number;
                if (uint.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    shortcut |= number;
                }
                else
                {
                    shortcut |= (uint)(Keys)Enum.Parse(typeof(Keys), part, true);
                }
            }

            return shortcut;
        }

        private bool tryParse(string line, int lineNumber, out ShortcutInfo info)
        {
            info = default(ShortcutInfo);
            string text = line.Trim();
            if (text.Length == 0 || text.StartsWith("#", StringComparison.Ordinal))
            {
                return false;
            }

            int equals = text.IndexOf('=');
            string[] values = equals < 0 ? new string[0] : text.Substring(equals + 1).Split(';').Select(value => value.Trim()).ToArray();
            if (equals <= 0 || values.Length > 2 || (values.Length == 2 && values[1] != READ_ONLY_FLAG))
            {
                throw new InvalidDataException(string.Format("{0}({1}): '{2}' is not '<command> = <keys> [; {3}]'.", _fileName, lineNumber, line, READ_ONLY_FLAG));
            }

            uint shortcut;
            try
            {
                shortcut = ParseKeys(values[0]);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidDataException(string.Format("{0}({1}): '{2}' are not keys.", _fileName, lineNumber, values[0]), ex);
            }

            info = new ShortcutInfo(text.Substring(0, equals).Trim(), (Keys)shortcut);
            info.ReadOnly = values.Length == 2;
            return true;
        }
    }
}
