// Stands in for the DevExpress library: the document of a rich text control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>
    /// The document of a rich text control, kept in the control's <see cref="RichTextBox"/>. HTML
    /// appended to it is shown with its bold, italic and underlined runs, line and paragraph
    /// breaks and links; other tags are left out and entities decoded.
    /// </summary>
    public class Document
    {
        private static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z0-9]+)([^>]*)>", RegexOptions.Compiled);
        private static readonly Regex Href = new Regex(@"href\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private readonly RichTextBox _textBox;
        private readonly List<Hyperlink> _hyperlinks = new List<Hyperlink>();

        internal Document(RichTextBox textBox)
        {
            _textBox = textBox;
        }

        /// <summary>The font of text that sets none.</summary>
        public CharacterProperties DefaultCharacterProperties { get; } = new CharacterProperties();

        /// <summary>The links of the document.</summary>
        internal IList<Hyperlink> Hyperlinks => _hyperlinks;

        /// <summary>Appends HTML at the end of the document.</summary>
        public void AppendHtmlText(string htmlText)
        {
            if (string.IsNullOrEmpty(htmlText))
                return;
            Font baseFont = DefaultFont;
            bool readOnly = _textBox.ReadOnly;
            _textBox.ReadOnly = false;
            try
            {
                int bold = 0, italic = 0, underline = 0;
                string href = null;
                int linkStart = -1;
                int position = 0;
                foreach (Match match in Tag.Matches(htmlText))
                {
                    append(htmlText.Substring(position, match.Index - position), baseFont, bold, italic, underline, href != null);
                    position = match.Index + match.Length;
                    bool closing = match.Groups[1].Value == "/";
                    switch (match.Groups[2].Value.ToLowerInvariant())
                    {
                        case "b":
                        case "strong":
                            bold += closing ? -1 : 1;
                            break;
                        case "i":
                        case "em":
                            italic += closing ? -1 : 1;
                            break;
                        case "u":
                            underline += closing ? -1 : 1;
                            break;
                        case "br":
                            appendRaw("\n", baseFont, FontStyle.Regular, _textBox.ForeColor);
                            break;
                        case "p":
                        case "div":
                            if (closing || _textBox.TextLength > 0)
                                appendRaw("\n", baseFont, FontStyle.Regular, _textBox.ForeColor);
                            break;
                        case "a":
                            if (!closing)
                            {
                                Match link = Href.Match(match.Groups[3].Value);
                                href = link.Success ? WebUtility.HtmlDecode(firstValue(link)) : null;
                                linkStart = _textBox.TextLength;
                            }
                            else if (href != null)
                            {
                                if (_textBox.TextLength > linkStart)
                                    _hyperlinks.Add(new Hyperlink(linkStart, _textBox.TextLength - linkStart, href));
                                href = null;
                            }
                            break;
                    }
                    bold = Math.Max(0, bold);
                    italic = Math.Max(0, italic);
                    underline = Math.Max(0, underline);
                }
                append(htmlText.Substring(position), baseFont, bold, italic, underline, href != null);
                if (href != null && _textBox.TextLength > linkStart)
                    _hyperlinks.Add(new Hyperlink(linkStart, _textBox.TextLength - linkStart, href));
                _textBox.Select(0, 0);
            }
            finally
            {
                _textBox.ReadOnly = readOnly;
            }
        }

        /// <summary>The font of the default character properties over the control's font.</summary>
        internal Font DefaultFont
        {
            get
            {
                Font font = _textBox.Font;
                string name = DefaultCharacterProperties.FontName ?? font.FontFamily.Name;
                float size = DefaultCharacterProperties.FontSize ?? font.SizeInPoints;
                return new Font(name, size, FontStyle.Regular, GraphicsUnit.Point);
            }
        }

        /// <summary>The link that covers a character, or null.</summary>
        internal Hyperlink FindHyperlink(int index)
        {
            return _hyperlinks.Find(h => index >= h.Start && index < h.Start + h.Length);
        }

        private void append(string html, Font baseFont, int bold, int italic, int underline, bool isLink)
        {
            if (html.Length == 0)
                return;
            // Whitespace runs, line breaks included, collapse to one space, as HTML shows them.
            string text = WebUtility.HtmlDecode(Regex.Replace(html, @"\s+", " "));
            if (_textBox.TextLength == 0 || _textBox.Text.EndsWith("\n"))
                text = text.TrimStart(' ');
            if (text.Length == 0)
                return;
            FontStyle style = FontStyle.Regular;
            if (bold > 0)
                style |= FontStyle.Bold;
            if (italic > 0)
                style |= FontStyle.Italic;
            if (underline > 0 || isLink)
                style |= FontStyle.Underline;
            appendRaw(text, baseFont, style, isLink ? Color.Blue : _textBox.ForeColor);
        }

        private void appendRaw(string text, Font baseFont, FontStyle style, Color color)
        {
            int start = _textBox.TextLength;
            _textBox.AppendText(text);
            _textBox.Select(start, _textBox.TextLength - start);
            _textBox.SelectionFont = new Font(baseFont, style);
            _textBox.SelectionColor = color;
        }

        private static string firstValue(Match link)
        {
            for (int i = 2; i <= 4; i++)
            {
                if (link.Groups[i].Success)
                    return link.Groups[i].Value;
            }
            return string.Empty;
        }
    }
}
