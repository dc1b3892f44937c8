using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// The keyboard shortcuts of a window's commands. One key combination can trigger several
    /// commands (the window tries them in the order they were assigned) and one command can have
    /// several key combinations; the first one is shown in menus.
    /// </summary>
    /// <typeparam name="TCommand">Type of the commands.</typeparam>
    public class ShortcutKeysCache<TCommand>
    {
        private readonly Dictionary<Keys, List<TCommand>> _commandsByKeys = new Dictionary<Keys, List<TCommand>>();
        private readonly Dictionary<TCommand, List<Keys>> _keysByCommand = new Dictionary<TCommand, List<Keys>>();

        /// <summary>
        /// Assigns <paramref name="shortcutKeys"/> to <paramref name="command"/>. Assigning the same
        /// pair twice has no further effect.
        /// </summary>
        public void AssignShortcutKeys(TCommand command, Keys shortcutKeys)
        {
            List<TCommand> commands;
            if (!_commandsByKeys.TryGetValue(shortcutKeys, out commands))
            {
                commands = new List<TCommand>();
                _commandsByKeys.Add(shortcutKeys, commands);
            }
            if (!commands.Contains(command))
            {
                commands.Add(command);
            }

            List<Keys> keys;
            if (!_keysByCommand.TryGetValue(command, out keys))
            {
                keys = new List<Keys>();
                _keysByCommand.Add(command, keys);
            }
            if (!keys.Contains(shortcutKeys))
            {
                keys.Add(shortcutKeys);
            }
        }

        /// <summary>
        /// Returns whether any command has <paramref name="shortcutKeys"/>.
        /// </summary>
        public bool AreAssigned(Keys shortcutKeys)
        {
            return _commandsByKeys.ContainsKey(shortcutKeys);
        }

        /// <summary>
        /// Returns the commands of <paramref name="shortcutKeys"/> in the order they were assigned
        /// (empty when there are none).
        /// </summary>
        public IList<TCommand> GetCommandList(Keys shortcutKeys)
        {
            List<TCommand> commands;
            return _commandsByKeys.TryGetValue(shortcutKeys, out commands)
                ? commands.ToList()
                : new List<TCommand>();
        }

        /// <summary>
        /// Returns the first key combination of <paramref name="command"/>, or
        /// <see cref="Keys.None"/> when it has none.
        /// </summary>
        internal Keys GetShortcutKeys(TCommand command)
        {
            List<Keys> keys;
            return _keysByCommand.TryGetValue(command, out keys) && keys.Count > 0 ? keys[0] : Keys.None;
        }
    }
}
