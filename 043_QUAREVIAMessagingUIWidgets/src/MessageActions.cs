using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing;
using System.IO;
using System.Text;
using System.Diagnostics;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// Prints or mails message text. One instance serves one print job, since its readers and
    /// leftover text carry state from page to page.
    /// </summary>
    internal class MessageActions
    {
        private static Font _bodyFont = new System.Drawing.Font("Arial", 12);
        private static Font _subjectFont = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold);
        private StringReader _subject;
        private StringReader _body;
        private bool _isPrintingBody;
        private string _remainingPart;
        private StringFormat _wordwrapFormat;

        /// <summary>
        /// Subject lines are printed first; body printing starts on the same page once the subject
        /// leaves no more pages, at the offset the subject reached.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float yOffset = 0f;

            if (!_isPrintingBody)
            {
                printPage(_subject, _subjectFont, ev, ref yOffset);
                if (!ev.HasMorePages)
                {
                    _isPrintingBody = true;
                }
            }

            if (_isPrintingBody)
            {
                printPage(_body, _bodyFont, ev, ref yOffset);
            }
        }

        /// <summary>
        /// Draws whole lines from reader until the page is full. The part of a wrapped line that
        /// does not fit is kept in _remainingPart and printed first on the next page.
        /// </summary>
        private void printPage(StringReader reader, Font font, PrintPageEventArgs ev, ref float yOffset)
        {            
            // simple logic base on knowledge:
            // text block passed to DrawText can be more then could be printed on page within ev.MarginBounds.Height
            // in that case the most of clipped line will be printed (on top or bottom) but not all

            // Printing string until it will meet the page boundary.
            // Rest part of the string (if any) will be printed on next page
            // e.MarginBounds - is the area we use to print.
            float leftMargin = ev.MarginBounds.Left;           
            float topMargin = ev.MarginBounds.Top;
            float bottomMargin = ev.MarginBounds.Bottom;
            float rightMargin = ev.MarginBounds.Right;

            // height of the font - size of the string in pixels
            float fontHeight = font.GetHeight(ev.Graphics);

            // how many lines could be printed on page
            int maxline = (int)((ev.MarginBounds.Height - yOffset) / fontHeight);

            int line = 0;
            while (line < maxline)
            {
                // clipping rectangle for line print
                float lineTopOffset = yOffset + line * fontHeight;
                var r = new RectangleF(leftMargin, topMargin + lineTopOffset, rightMargin - leftMargin, bottomMargin - topMargin - lineTopOffset);

                // Text left over from the previous page comes before the next line from reader.
                string linePart = _remainingPart != null ? _remainingPart : reader.ReadLine();
                _remainingPart = null;
                if (linePart == null)
                    break; // nothing to print - we finished subject

                // An empty line still takes one line of height.
                if (linePart == "")
                {
                    ++line;
                    continue;
                }

                int charsFitted;
                int linesFilled;
                ev.Graphics.MeasureString(linePart, font, r.Size, _wordwrapFormat, out charsFitted, out linesFilled);

                // Only when the wrapped line reaches the last line of the page is it cut at
                // charsFitted; e.g. with 40 lines per page and 38 used, a line filling 2 lines but
                // with characters unfitted is split.
                if (linesFilled == maxline - line && linePart.Length > charsFitted) // this is the last clipped line
                {
                    // we do not print all characters - store the remaining part to be printed on the next page
                    _remainingPart = linePart.Substring(charsFitted);
                    linePart = linePart.Remove(charsFitted);
                }

                ev.Graphics.DrawString(linePart, font, Brushes.Black, r, _wordwrapFormat);
                line += linesFilled;
            }

            // check if we need a page break at the end of this try
            // if we don't have more lines and don't have remaining part
            // we will not create new page
            ev.HasMorePages = _remainingPart != null || reader.Peek() != -1;
               
            // The next reader continues on this page below what was drawn here.
            yOffset = yOffset + line * fontHeight;
        }

        private MessageActions(string subject, string body)
        {
            _subject = new StringReader(subject);
            _body = new StringReader(body);

            _wordwrapFormat = new StringFormat();
            // LineLimit keeps partly visible lines out, so charsFitted counts only what is drawn
            // in full.
            _wordwrapFormat.FormatFlags = StringFormatFlags.LineLimit;
            _wordwrapFormat.Trimming = StringTrimming.Word;
        }

        /// <summary>
        /// sends message to printer
        /// </summary>
        public static void Print(IMessageCenterMessage m, PrinterSettings print)
        {
            PrintDocument pd = new PrintDocument();
            pd.PrinterSettings = print;
            // Each job gets its own instance so page state starts fresh.
            pd.PrintPage += new PrintPageEventHandler(new MessageActions(m.Subject, m.Body).pd_PrintPage);
            // default folder for the printer driver is the output file folder so we need to preserve current folder
            var path = Directory.GetCurrentDirectory();
            pd.Print();
            Directory.SetCurrentDirectory(path);
        }
        /// <summary>
        /// sends message to email
        /// </summary>
        public static void Email(string address,IList<IMessageCenterMessage> messages)
        {
            StringBuilder builder = new StringBuilder();
            foreach (IMessageCenterMessage m in messages)
            {
                builder.AppendLine(m.Body);
                builder.AppendLine();
            }
            // Opens the default mail client. Each body is followed by a blank line, and newlines
            // are sent as encoded CR LF.
            Process.Start(String.Format("mailto:{0}?subject={1}&body={2}",address,"E-mail message", Uri.EscapeDataString(builder.ToString().Replace("\r\n","\n").Replace("\n","\r\n"))));
        }
    }
}
