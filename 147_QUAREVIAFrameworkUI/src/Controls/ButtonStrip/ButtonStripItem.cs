using System;

namespace QUAREVIA.Framework.UI.Controls.ButtonStrip
{
    /// <summary>
    /// An item of a <see cref="ButtonStrip"/>: a button whose caption is <see cref="Name"/> (new
    /// lines split it into lines).
    /// </summary>
    public class ButtonStripItem
    {
        /// <summary>
        /// Gives the text an item shows in the strip's menu of the items that do not fit; an item
        /// whose <see cref="ButtonStripItem.Tag"/> implements it uses that text instead of its name.
        /// </summary>
        public interface ICustomCues
        {
            /// <summary>Gets the text of the menu item.</summary>
            string MenuItemText { get; }
        }

        private string _name;

        /// <summary>Creates an item with the caption <paramref name="name"/>.</summary>
        public ButtonStripItem(string name)
        {
            _name = name ?? string.Empty;
        }

        /// <summary>Occurs when the caption changes.</summary>
        internal event EventHandler NameChanged;

        /// <summary>Gets or sets the caption.</summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value ?? string.Empty;
                EventHandler handler = NameChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Gets or sets a value of the caller's.</summary>
        public object Tag { get; set; }

        /// <summary>Gets the text of the item in the menu of items that do not fit.</summary>
        internal string MenuText
        {
            get
            {
                var cues = Tag as ICustomCues;
                return cues != null ? cues.MenuItemText : _name.Replace("\n", " ");
            }
        }
    }
}
