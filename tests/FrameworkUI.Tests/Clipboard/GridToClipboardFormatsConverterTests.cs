/*
 * Builds a grid with two header levels and one row, then checks both clipboard forms that
 * GridToClipboardFormatsConverter produces. The text form is compared exactly. For the HTML form,
 * the test reads the StartFragment and EndFragment offsets from the header and cuts the fragment
 * at them before checking its contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Utility.Clipboard;

namespace FrameworkUI.Tests.Clipboard
{
    /// <summary>
    /// A copied grid (the option window's Copy All) goes to the clipboard as tab separated text and as an
    /// HTML fragment whose header gives the byte offsets of the document and of the fragment.
    /// </summary>
    [TestFixture]
    public class GridToClipboardFormatsConverterTests
    {
        [Test]
        public void GridGivesTabbedTextAndHtmlFragmentAtTheOffsetsOfItsHeader()
        {
            // Each pair is a group header with its column names. "Calls" covers two columns, so
            // the text form has an empty cell after it ("Calls\t\tStrike") and the HTML form a
            // colspan of 2.
            var columns = new List<KeyValuePair<string, IList<string>>>
            {
                new KeyValuePair<string, IList<string>>("Calls", new List<string> { "Bid", "Ask \u00b5" }),
                new KeyValuePair<string, IList<string>>("Strike", new List<string> { "Price" }),
            };
            var rows = new List<IGridRowData>
            {
                new GridRowData(new IGridCellData[]
                {
                    new GridCellData(null, Color.Black, HorizontalAlignment.Right, FontStyle.Regular, "1.25"),
                    new GridCellData(Color.Yellow, Color.Red, HorizontalAlignment.Right, FontStyle.Bold, "1.5"),
                    new GridCellData(null, Color.Black, HorizontalAlignment.Center, FontStyle.Regular, "100 & up"),
                }),
            };
            var grid = new GridData(columns, rows, null, Color.Gray, Color.White, Color.Black, Color.White, Color.Silver);

            // Lines end as the platform's text does (the transform's output writer replaces line ends).
            Assert.AreEqual("Calls\t\tStrike\r\nBid\tAsk \u00b5\tPrice\r\n1.25\t1.5\t100 & up\r\n".Replace("\r\n", Environment.NewLine),
                GridToClipboardFormatsConverter.GetTabSeparatedText(grid));

            string html;
            using (Stream stream = GridToClipboardFormatsConverter.GetHtmlStream(grid))
            {
                // Casts to MemoryStream to take its whole buffer, then decodes it as UTF-8.
                html = Encoding.UTF8.GetString(((MemoryStream)stream).ToArray());
            }
            // The header offsets are read as decimal numbers and used as start and length for
            // Substring.
            int startFragment = int.Parse(Regex.Match(html, @"StartFragment:(\d+)").Groups[1].Value);
            int endFragment = int.Parse(Regex.Match(html, @"EndFragment:(\d+)").Groups[1].Value);
            string fragment = html.Substring(startFragment, endFragment - startFragment);
            StringAssert.StartsWith("<!-- StartFragment -->", fragment);
            StringAssert.EndsWith("<!-- EndFragment -->", fragment);
            StringAssert.Contains("colspan=\"2\"", fragment);
            StringAssert.Contains("background-color:Yellow", fragment);
            // The HTML form escapes "&" as "&amp;", while the text form keeps the raw "&".
            StringAssert.Contains("100 &amp; up</td>", fragment);
            StringAssert.EndsWith("</html>", html.TrimEnd());
        }
    }
}
