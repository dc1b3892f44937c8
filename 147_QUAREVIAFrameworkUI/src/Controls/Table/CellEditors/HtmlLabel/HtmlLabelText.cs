/*
 * Turns a string with a few inline tags into drawn text or into plain text. StripTags removes
 * every tag, turning break tags into new lines. Draw takes the runs from parse, each carrying the
 * bold flag and highlight colour in force, splits them into words with splitWords and places the
 * words left to right, wrapping when a word would pass the right edge. Highlight colours come from
 * parseColor and nest, so closing one restores the outer colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors.HtmlLabel
{
    /// <summary>
    /// The small markup of the in-table HTML label: <c>&lt;b&gt;…&lt;/b&gt;</c> for bold,
    /// <c>&lt;backcolor=r,g,b&gt;…&lt;/backcolor&gt;</c> for a highlighted background and
    /// <c>&lt;br&gt;</c> for a line break. Other tags are dropped. The text is laid out word by word
    /// and wrapped at the width it is drawn in.
    /// </summary>
    internal static class HtmlLabelText
    {
        /// <summary>
        /// Group 1 is the slash of a closing tag, group 2 the tag name, and group 3 whatever
        /// follows an equals sign up to the closing bracket, so "&lt;backcolor=255,0,0&gt;" gives
        /// "backcolor" and "255,0,0".
        /// </summary>
        private static readonly Regex _tagPattern = new Regex(@"<(/?)([a-zA-Z]+)(?:\s*=\s*([^>]*))?\s*/?>", RegexOptions.Compiled);

        /// <summary>The text without its tags; a line break becomes a new line.</summary>
        public static string StripTags(string markup)
        {
            if (string.IsNullOrEmpty(markup))
            {
                // A null markup comes back as an empty string.
                return markup ?? string.Empty;
            }
            // The slash is not looked at here, so "<br>", "<br/>" and "</br>" all become a new
            // line; every other tag, known or not, is removed.
            return _tagPattern.Replace(markup, m =>
                string.Equals(m.Groups[2].Value, "br", StringComparison.OrdinalIgnoreCase) ? Environment.NewLine : string.Empty);
        }

        /// <summary>Draws <paramref name="markup"/> in <paramref name="bounds"/> with <paramref name="font"/> and <paramref name="foreColor"/>.</summary>
        public static void Draw(Graphics g, string markup, Rectangle bounds, Font font, Color foreColor)
        {
            if (string.IsNullOrEmpty(markup) || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            // The bold font keeps the given style, such as italic, and adds bold.
            using (var boldFont = new Font(font, font.Style | FontStyle.Bold))
            using (var brush = new SolidBrush(foreColor))
            using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                // Words keep their trailing spaces, so those spaces must be measured for x to move
                // past the gap; NoWrap keeps each word measured on one line. The clone leaves the
                // shared typographic format unchanged.
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
                // One height for both fonts keeps every line equally tall whether it holds bold or
                // regular words, and rounding up keeps lines from overlapping.
                int lineHeight = (int)Math.Ceiling(Math.Max(font.GetHeight(g), boldFont.GetHeight(g)));
                float x = bounds.X;
                float y = bounds.Y;
                // The caller's clip is saved, cut to the bounds and restored in finally, which
                // also runs on the early return at the bottom edge.
                var state = g.Save();
                g.IntersectClip(bounds);
                try
                {
                    foreach (var run in parse(markup))
                    {
                        // A break starts a new line even when the current one is empty, so two
                        // breaks leave a blank line.
                        if (run.IsLineBreak)
                        {
                            x = bounds.X;
                            y += lineHeight;
                            continue;
                        }
                        var runFont = run.IsBold ? boldFont : font;
                        foreach (var word in splitWords(run.Text))
                        {
                            var size = g.MeasureString(word, runFont, PointF.Empty, format);
                            // Wraps only when the line already holds something, so a word wider
                            // than the whole width is drawn at the line's start and clipped.
                            // Example: width 100, x at 80 of an area starting at 0, and a word 30
                            // wide would end at 110, so it moves to x 0 on the next line.
                            if (x > bounds.X && x + size.Width > bounds.Right)
                            {
                                x = bounds.X;
                                y += lineHeight;
                                // A word of spaces alone that caused a wrap is skipped, so a line
                                // never opens with blanks.
                                if (word.Trim().Length == 0)
                                {
                                    continue;
                                }
                            }
                            // Stops once a line would start at or below the bottom; a last line
                            // starting above it is drawn and clipped.
                            if (y >= bounds.Bottom)
                            {
                                return;
                            }
                            // The highlight covers the word with its trailing spaces over the full
                            // line height, and is filled first so the text lies on top.
                            if (!run.BackColor.IsEmpty)
                            {
                                using (var back = new SolidBrush(run.BackColor))
                                {
                                    g.FillRectangle(back, x, y, size.Width, lineHeight);
                                }
                            }
                            g.DrawString(word, runFont, brush, x, y, format);
                            x += size.Width;
                        }
                    }
                }
                finally
                {
                    g.Restore(state);
                }
            }
        }

        /// <summary>
        /// Cuts where a non-space follows a space, so each piece is a word with the spaces after
        /// it: "ab  cd" gives "ab  " and "cd", and " ab" gives " " and "ab". Empty text gives
        /// nothing; only the space character counts.
        /// </summary>
        private static IEnumerable<string> splitWords(string text)
        {
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
            {
                // A word ends after its trailing spaces, so wrapping happens between words.
                if (i == text.Length || (text[i] != ' ' && text[i - 1] == ' '))
                {
                    yield return text.Substring(start, i - start);
                    start = i;
                }
            }
        }

        /// <summary>
        /// Yields the non-empty text between tags with the style in force there, and a break run
        /// for each break tag. Bold is one flag, not a count, so the first closing tag ends it even
        /// inside nested bold tags. Highlights form a stack:
        /// "&lt;backcolor=a&gt;x&lt;backcolor=b&gt;y&lt;/backcolor&gt;z" draws z in colour a again.
        /// A closing tag with nothing open, or an unknown tag, changes nothing.
        /// </summary>
        private static IEnumerable<Run> parse(string markup)
        {
            bool bold = false;
            var backColors = new Stack<Color>();
            int position = 0;
            foreach (Match match in _tagPattern.Matches(markup))
            {
                if (match.Index > position)
                {
                    yield return new Run(markup.Substring(position, match.Index - position), bold, backColors.Count > 0 ? backColors.Peek() : Color.Empty);
                }
                position = match.Index + match.Length;
                bool closing = match.Groups[1].Value.Length > 0;
                string tag = match.Groups[2].Value.ToLowerInvariant();
                switch (tag)
                {
                    case "b":
                        bold = !closing;
                        break;
                    case "backcolor":
                        if (closing)
                        {
                            if (backColors.Count > 0)
                            {
                                backColors.Pop();
                            }
                        }
                        else
                        {
                            backColors.Push(parseColor(match.Groups[3].Value));
                        }
                        break;
                    case "br":
                        yield return Run.LineBreak;
                        break;
                }
            }
            // Text after the last tag, or all of it when there is no tag, keeps the state left
            // open.
            if (position < markup.Length)
            {
                yield return new Run(markup.Substring(position), bold, backColors.Count > 0 ? backColors.Peek() : Color.Empty);
            }
        }

        /// <summary>
        /// Three comma-separated integers are red, green and blue, clamped: "300, -5, 10" gives
        /// 255, 0, 10. Anything else goes to the HTML colour parser, for forms such as "#FF0000";
        /// if it throws, the colour is empty, which Draw treats as no highlight. An empty colour is
        /// still pushed, so its closing tag stays balanced and the outer highlight is hidden within
        /// it.
        /// </summary>
        private static Color parseColor(string value)
        {
            var parts = value.Split(',');
            int r, g, b;
            if (parts.Length == 3 &&
                int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) &&
                int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out g) &&
                int.TryParse(parts[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
            {
                return Color.FromArgb(clamp(r), clamp(g), clamp(b));
            }
            try
            {
                return ColorTranslator.FromHtml(value.Trim());
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }

        private static int clamp(int value)
        {
            return Math.Max(0, Math.Min(255, value));
        }

        /// <summary>
        /// A stretch of text in one style; a null text marks the shared line-break run.
        /// </summary>
        private sealed class Run
        {
            public static readonly Run LineBreak = new Run(null, false, Color.Empty);

            public Run(string text, bool isBold, Color backColor)
            {
                Text = text;
                IsBold = isBold;
                BackColor = backColor;
            }

            public string Text { get; }
            public bool IsBold { get; }
            public Color BackColor { get; }
            public bool IsLineBreak => Text == null;
        }
    }
}
