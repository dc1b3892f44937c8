using System;

namespace QUAREVIA.Framework.Domain.Data.ComponentModel
{
    /// <summary>
    /// Tells an editor of configuration objects how to show a property: the kind of text box, its
    /// size in pixels (0 for the default) and whether the value is HTML-encoded when shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class EditorAppearanceAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute with the defaults: one line, default size, HTML-encoded.
        /// </summary>
        public EditorAppearanceAttribute()
        {
            HtmlEncode = true;
        }

        /// <summary>
        /// Gets or sets the kind of text box.
        /// </summary>
        public TextBoxMode TextMode { get; set; }

        /// <summary>
        /// Gets or sets the height of the text box in pixels; 0 for the default.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the text box in pixels; 0 for the default.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets whether the value is HTML-encoded when shown.
        /// </summary>
        public bool HtmlEncode { get; set; }
    }
}
