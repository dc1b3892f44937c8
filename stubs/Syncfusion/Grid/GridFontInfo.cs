// Stand-in for Syncfusion.Windows.Forms.Grid.GridFontInfo (Syncfusion.Grid.Windows): the font
// settings of a cell style; each one left unset is inherited from the base style.

using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Font settings of a style.
    /// </summary>
    public sealed class GridFontInfo
    {
        private string _facename;
        private float? _size;
        private bool? _bold;
        private bool? _italic;
        private bool? _underline;
        private bool? _strikeout;

        internal GridFontInfo()
        {
        }

        public string Facename
        {
            get { return _facename; }
            set { _facename = value; }
        }

        public float Size
        {
            get { return _size ?? 0; }
            set { _size = value; }
        }

        public bool Bold
        {
            get { return _bold ?? false; }
            set { _bold = value; }
        }

        public bool Italic
        {
            get { return _italic ?? false; }
            set { _italic = value; }
        }

        public bool Underline
        {
            get { return _underline ?? false; }
            set { _underline = value; }
        }

        public bool Strikeout
        {
            get { return _strikeout ?? false; }
            set { _strikeout = value; }
        }

        /// <summary>
        /// Takes every setting this font leaves unset from <paramref name="source"/>.
        /// </summary>
        internal void Inherit(GridFontInfo source)
        {
            _facename = _facename ?? source._facename;
            _size = _size ?? source._size;
            _bold = _bold ?? source._bold;
            _italic = _italic ?? source._italic;
            _underline = _underline ?? source._underline;
            _strikeout = _strikeout ?? source._strikeout;
        }

        /// <summary>
        /// The font these settings describe, with unset ones from <paramref name="fallback"/>; fonts
        /// are kept in <paramref name="cache"/> so that each is made once.
        /// </summary>
        internal Font GetFont(Font fallback, Dictionary<string, Font> cache)
        {
            FontStyle style = fallback.Style;
            if (_bold != null || _italic != null || _underline != null || _strikeout != null)
                style = (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0)
                    | (Underline ? FontStyle.Underline : 0) | (Strikeout ? FontStyle.Strikeout : 0);
            string facename = _facename ?? fallback.FontFamily.Name;
            float size = _size ?? fallback.Size;
            string key = facename + "|" + size.ToString(CultureInfo.InvariantCulture) + "|" + (int)style;
            Font font;
            if (!cache.TryGetValue(key, out font))
                cache[key] = font = new Font(facename, size, style);
            return font;
        }
    }
}
