// Stands in for the DevExpress library: the document of a rich text control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>
    /// The document of a rich text control, shown in the control's <see cref="RichTextBox"/>. HTML
    /// appended to it keeps its bold, italic and underlined runs, line and paragraph breaks and
    /// links; other tags are left out and entities decoded. The runs are handed to the text box
    /// as RTF in the font of <see cref="DefaultCharacterProperties"/>.
    /// </summary>
    public class Document
    {
        private static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z0-9]+)([^>]*)>", RegexOptions.Compiled);
        private static readonly Regex Href = new Regex(@"href\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private readonly RichTextBox _textBox;
        private readonly List<Hyperlink> _hyperlinks = new List<Hyperlink>();
        private readonly List<Run> _runs = new List<Run>();
        private readonly StringBuilder _text = new StringBuilder();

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
            // Only bold, italic, underline, line breaks and links are kept, and every other tag is
            // dropped. The DevExpress HTML import also keeps fonts, colours, tables and images. It
            // returns the range of the appended text, while this stub returns nothing.
            if (string.IsNullOrEmpty(htmlText))
                return;
            int bold = 0, italic = 0, underline = 0;
            string href = null;
            int linkStart = -1;
            int position = 0;
            foreach (Match match in Tag.Matches(htmlText))
            {
                addText(htmlText.Substring(position, match.Index - position), bold, italic, underline, href != null);
                position = match.Index + match.Length;
                bool closing = match.Groups[1].Value == "/";
                switch (match.Groups[2].Value.ToLowerInvariant())
                {
                    case "b":
                    case "strong":
                        bold = Math.Max(0, bold + (closing ? -1 : 1));
                        break;
                    case "i":
                    case "em":
                        italic = Math.Max(0, italic + (closing ? -1 : 1));
                        break;
                    case "u":
                        underline = Math.Max(0, underline + (closing ? -1 : 1));
                        break;
                    case "br":
                        addRun("\n", FontStyle.Regular, false);
                        break;
                    case "p":
                    case "div":
                        if (closing || _text.Length > 0)
                            addRun("\n", FontStyle.Regular, false);
                        break;
                    case "a":
                        if (!closing)
                        {
                            Match link = Href.Match(match.Groups[3].Value);
                            href = link.Success ? WebUtility.HtmlDecode(firstValue(link)) : null;
                            linkStart = _text.Length;
                        }
                        else if (href != null)
                        {
                            addHyperlink(linkStart, href);
                            href = null;
                        }
                        break;
                }
            }
            addText(htmlText.Substring(position), bold, italic, underline, href != null);
            if (href != null)
                addHyperlink(linkStart, href);
            // Before its window exists the text box would lose the formatting; the control renders then.
            if (_textBox.IsHandleCreated)
                Render();
        }

        /// <summary>Hands the runs to the text box as RTF.</summary>
        internal void Render()
        {
            bool readOnly = _textBox.ReadOnly;
            _textBox.ReadOnly = false;
            try
            {
                _textBox.Rtf = toRtf();
                _textBox.Select(0, 0);
            }
            finally
            {
                _textBox.ReadOnly = readOnly;
            }
        }

        /// <summary>The link that covers a character, or null.</summary>
        internal Hyperlink FindHyperlink(int index)
        {
            return _hyperlinks.Find(h => index >= h.Start && index < h.Start + h.Length);
        }

        private void addText(string html, int bold, int italic, int underline, bool isLink)
        {
            if (html.Length == 0)
                return;
            // Whitespace runs, line breaks included, collapse to one space, as HTML shows them.
            string text = WebUtility.HtmlDecode(Regex.Replace(html, @"\s+", " "));
            if (_text.Length == 0 || _text[_text.Length - 1] == '\n')
                text = text.TrimStart(' ');
            FontStyle style = FontStyle.Regular;
            if (bold > 0)
                style |= FontStyle.Bold;
            if (italic > 0)
                style |= FontStyle.Italic;
            if (underline > 0 || isLink)
                style |= FontStyle.Underline;
            addRun(text, style, isLink);
        }

        private void addRun(string text, FontStyle style, bool isLink)
        {
            if (text.Length == 0)
                return;
            _runs.Add(new Run(text, style, isLink));
            _text.Append(text);
        }

        private void addHyperlink(int start, string href)
        {
            if (_text.Length > start)
                _hyperlinks.Add(new Hyperlink(start, _text.Length - start, href));
        }

        private string toRtf()
        {
            Font font = _textBox.Font;
            string fontName = DefaultCharacterProperties.FontName ?? font.FontFamily.Name;
            float size = DefaultCharacterProperties.FontSize ?? font.SizeInPoints;
            Color fore = _textBox.ForeColor;
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0 ").Append(escape(fontName)).Append(";}}");
            rtf.AppendFormat(CultureInfo.InvariantCulture, @"{{\colortbl ;\red{0}\green{1}\blue{2};\red0\green0\blue255;}}", fore.R, fore.G, fore.B);
            rtf.AppendFormat(CultureInfo.InvariantCulture, @"\f0\fs{0}\cf1 ", (int)Math.Round(size * 2));
            FontStyle style = FontStyle.Regular;
            bool isLink = false;
            foreach (Run run in _runs)
            {
                // Only what changes from the run before is written; a space ends the control words.
                int length = rtf.Length;
                if (run.IsLink != isLink)
                    rtf.Append(run.IsLink ? @"\cf2" : @"\cf1");
                appendStyleChange(rtf, style, run.Style, FontStyle.Bold, @"\b", @"\b0");
                appendStyleChange(rtf, style, run.Style, FontStyle.Italic, @"\i", @"\i0");
                appendStyleChange(rtf, style, run.Style, FontStyle.Underline, @"\ul", @"\ulnone");
                style = run.Style;
                isLink = run.IsLink;
                if (rtf.Length > length)
                    rtf.Append(' ');
                rtf.Append(escape(run.Text).Replace("\n", "\\par\n"));
            }
            rtf.Append('}');
            return rtf.ToString();
        }

        private static void appendStyleChange(StringBuilder rtf, FontStyle before, FontStyle after, FontStyle flag, string on, string off)
        {
            if ((before & flag) != (after & flag))
                rtf.Append((after & flag) != 0 ? on : off);
        }

        private static string escape(string text)
        {
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    result.Append('\\').Append(c);
                else if (c > 127)
                    result.Append(@"\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                else
                    result.Append(c);
            }
            return result.ToString();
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

        /// <summary>A piece of text in one style.</summary>
        private sealed class Run
        {
            public Run(string text, FontStyle style, bool isLink)
            {
                Text = text;
                Style = style;
                IsLink = isLink;
            }

            public string Text { get; }

            public FontStyle Style { get; }

            public bool IsLink { get; }
        }
    }
}
