/*
 * Turns an IGridData into two clipboard payloads: Windows HTML clipboard text and tab-separated
 * text. Both follow one path. CreateSerializableGrid maps the grid onto the XML-serializable Grid
 * classes, and SaveToStreamWithTransformation serializes them and runs an XSLT stylesheet loaded
 * from an embedded resource. The public method then reads the result back. GetHtmlStream also
 * prefixes the byte-offset header that the HTML clipboard format needs. Colors travel as HTML
 * color strings from ColorTranslator.ToHtml and font styles as enum names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Utility.Clipboard.GridDataSchema;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	/// <summary>
	/// Converts an IGridData object into the Html and Tab formats.
	/// </summary>
	public static class GridToClipboardFormatsConverter
	{
		/// <summary>
		/// GetManifestResourceStream(Type, string) looks these names up under this class's
		/// namespace, so the stylesheets must be embedded with that prefix.
		/// </summary>
		internal const string HTML_XSLT_FILE_NAME = "GridToHtmlTransformation.xslt";
		internal const string TAB_XSLT_FILE_NAME = "GridToTabbedTextTransformation.xslt";

		/// <summary>
		/// GetHtmlStream searches the stylesheet output for these markers and for &lt;/html&gt; to
		/// work out the offsets, so the stylesheet must emit them exactly as written.
		/// </summary>
		private const string START_FRAGMENT_TAG = "<!-- StartFragment -->";
		private const string END_FRAGMENT_TAG = "<!-- EndFragment -->";
		private const string END_HTML_TAG = "</html>";

		/// <summary>
		/// Each offset is padded to six digits, so the header is the same length whatever numbers
		/// fill it, as long as each fits in six digits. Formatted with zeros it is 13 + 18 + 16 +
		/// 22 + 20 = 89 bytes.
		/// </summary>
		private const string DESCRIPTION_TEMPLATE = "Version:0.9\r\n" +
													"StartHTML:{0:000000}\r\n" +
													"EndHTML:{1:000000}\r\n" +
													"StartFragment:{2:000000}\r\n" +
													"EndFragment:{3:000000}\r\n";

		private static XmlSerializer _gridSerializer;

		public static Stream GetHtmlStream(IGridData gridData)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(gridData, "gridData");
			var ms = new MemoryStream();
			SaveToStreamWithTransformation(gridData, ms, HTML_XSLT_FILE_NAME);

			ms.Position = 0;
			// Reading back through UTF-8 drops any byte-order mark, and GetBytes below adds none,
			// so offsets counted on this string match the bytes written.
			var htmlText = new StreamReader(ms, Encoding.UTF8).ReadToEnd();

			// The header size is also StartHTML, because the HTML starts right after the header.
			var encoder = Encoding.UTF8;
			//calculate indexes for html format description
			int byteCount = encoder.GetByteCount(string.Format(DESCRIPTION_TEMPLATE, 0, 0, 0, 0));

			// Offsets are UTF-8 byte counts from the very start of the payload, header included.
			// With 200 bytes before the start marker, StartFragment is 89 + 200 = 289 and points
			// at the marker itself. A missing marker makes IndexOf return -1, and Substring then
			// throws.
			int fragmentStartIndex = htmlText.IndexOf(START_FRAGMENT_TAG);
			string textBeforeFragment = htmlText.Substring(0, fragmentStartIndex);
			int startFragment = byteCount + encoder.GetByteCount(textBeforeFragment);

			int fragmentEndIndex = htmlText.IndexOf(END_FRAGMENT_TAG);
			string textBeforeFragmentEnd = htmlText.Substring(0, fragmentEndIndex);
			// EndFragment and EndHTML point just past their markers, so each marker's own byte
			// length is added.
			int endFragment = byteCount + encoder.GetByteCount(textBeforeFragmentEnd) + encoder.GetByteCount(END_FRAGMENT_TAG);

			int htmlEndIndex = htmlText.IndexOf(END_HTML_TAG);
			string textBeforeHtmlEnd = htmlText.Substring(0, htmlEndIndex);
			int endHtml = byteCount + encoder.GetByteCount(textBeforeHtmlEnd) + encoder.GetByteCount(END_HTML_TAG);

			// Arguments follow the template order: StartHTML, EndHTML, StartFragment, EndFragment.
			string htmlDescription = string.Format(DESCRIPTION_TEMPLATE, byteCount, endHtml, startFragment, endFragment);

			// The header holds only ASCII characters, so its ASCII bytes match the byteCount
			// measured with UTF-8.
			var header = Encoding.ASCII.GetBytes(htmlDescription);
			var htmlMs = new MemoryStream();
			htmlMs.Write(header, 0, header.Length);
			var body = encoder.GetBytes(htmlText);
			htmlMs.Write(body, 0, body.Length);

			// Position is left after the last body byte, so a caller reading from the start must
			// reset it first.
			return htmlMs;
		}

		/// <summary>
		/// Runs the same pipeline with the tab-text stylesheet and disposes the memory stream once
		/// the text has been read.
		/// </summary>
		public static string GetTabSeparatedText(IGridData gridData)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(gridData, "gridData");
			using (Stream stream = new MemoryStream())
			{
				SaveToStreamWithTransformation(gridData, stream, TAB_XSLT_FILE_NAME);

				stream.Position = 0;
				return new StreamReader(stream).ReadToEnd();
			}
		}

		#region Private Methods

		/// <summary>
		/// The grid is serialized into a temporary stream and loaded into an XmlDocument, which is
		/// the input the transform takes. Output is written to the caller's stream from its current
		/// position and is not rewound, so both callers set Position to 0 before reading.
		/// </summary>
		internal static void SaveToStreamWithTransformation(IGridData gridData, Stream stream, string xsltName)
		{
			var xdoc = new XmlDocument();
			using (var tempStream = new MemoryStream())
			{
				Grid serializableGrid = CreateSerializableGrid(gridData);
				using (XmlWriter writer = XmlWriter.Create(tempStream))
				{
					_gridSerializer = new XmlSerializer(typeof(Grid));
					_gridSerializer.Serialize(writer, serializableGrid);
				}

				tempStream.Position = 0;
				xdoc.Load(tempStream);
			}

			Type type = typeof(GridToClipboardFormatsConverter);
			// A missing resource gives a null stream, and XmlReader.Create throws on it.
			using (Stream xsltFileStream = type.Assembly.GetManifestResourceStream(type, xsltName))
			{
				using (XmlReader xsltReader = XmlReader.Create(xsltFileStream))
				{
					var transform = new XslCompiledTransform();

					transform.Load(xsltReader);
					transform.Transform(xdoc, new XsltArgumentList(), stream);
				}
			}
		}

		/// <summary>
		/// Copies the colors, the optional headers-intersection pieces, the column groups and the
		/// rows into a new Grid. Whether HeadersIntersectionCell is set is the only thing that
		/// decides if each row's first cell is taken out as a row header.
		/// </summary>
		internal static Grid CreateSerializableGrid(IGridData gridData)
		{
			var grid = new Grid();

			grid.borderColor = ColorTranslator.ToHtml(gridData.BorderColor);
			grid.headerBackColor = ColorTranslator.ToHtml(gridData.HeaderBackColor);
			grid.headerForeColor = ColorTranslator.ToHtml(gridData.HeaderForeColor);
			grid.oddRowsColor = ColorTranslator.ToHtml(gridData.OddRowColor);
			grid.evenRowsColor = ColorTranslator.ToHtml(gridData.EvenRowColor);

			if (gridData.HeadersIntersectionCell != null)
			{
				prepareHeaderIntersection(grid, gridData.HeadersIntersectionCell);
			}

			prepareColumnGroups(grid, gridData.Columns);
			prepareRows(grid, gridData.Rows, gridData.HeadersIntersectionCell != null);

			return grid;
		}

		/// <summary>
		/// Keeps the pieces in the order they were appended. A piece with Color.Empty, as from
		/// AppendSpace, gets an empty textColor string.
		/// </summary>
		private static void prepareHeaderIntersection(Grid grid, HeadersIntersectionCellData headersIntersection)
		{
			var headersIntersectionList = new List<GridHeadersIntersectionElement>();
			foreach (var element in headersIntersection.Elements)
			{
				var elem = new GridHeadersIntersectionElement();
				elem.text = element.Key;
				elem.textColor = ColorTranslator.ToHtml(element.Value);
				headersIntersectionList.Add(elem);
			}

			grid.headersIntersection = headersIntersectionList.ToArray();
		}

		/// <summary>
		/// Builds two lists: one GridColumnGroup per group, and a flat list of columns in group
		/// order. A group with null or no captions adds a single GridColumnStub so it still takes
		/// one column. For example, A:[x, y] and B:[] give groups A(2) and B(0) and items x, y,
		/// stub.
		/// </summary>
		private static void prepareColumnGroups(Grid grid, IEnumerable<KeyValuePair<string, IList<string>>> columnGroups)
		{
			var columns = new List<object>();
			var gridColumnGroups = new List<GridColumnGroup>();

			foreach (KeyValuePair<string, IList<string>> colGroup in columnGroups)
			{
				var gridColumnGroup = new GridColumnGroup();
				gridColumnGroup.caption = colGroup.Key;
				gridColumnGroups.Add(gridColumnGroup);

				IList<string> columnCaptions = colGroup.Value;
				if (columnCaptions != null && columnCaptions.Count > 0)
				{
					gridColumnGroup.columnCount = columnCaptions.Count;
					foreach (string columnCaption in columnCaptions)
					{
						var gridColumn = new GridColumn();
						gridColumn.caption = columnCaption;
						columns.Add(gridColumn);
					}
				}
				else
				{
					gridColumnGroup.columnCount = 0;
					columns.Add(new GridColumnStub());
				}
				// Set in both branches so the serializer writes columnCount even when it is 0.
				gridColumnGroup.columnCountSpecified = true;
			}

			grid.columnGroup = gridColumnGroups.ToArray();
			grid.Items = columns.ToArray();
		}

		private static void prepareRows(Grid grid, ICollection<IGridRowData> rowsList, bool useRowHeader)
		{
			var gridRows = new List<GridRow>(rowsList.Count);
			foreach (IGridRowData rowData in rowsList)
			{
				var row = new GridRow();
				if (useRowHeader)
				{
					prepareRowHeader(rowData, row);
				}

				// With a row header, cell 0 has already gone into the row's attributes, so data
				// cells start at index 1.
				int startCellIndex = useRowHeader ? 1 : 0;
				var gridCells = new List<GridRowCell>(rowData.Cells.Count);
				for (int j = startCellIndex; j < rowData.Cells.Count; j++)
				{
					IGridCellData cell = rowData.Cells[j];
					var gridCell = new GridRowCell();
					string colorName = ColorTranslator.ToHtml(cell.TextColor);
					// ToHtml returns an empty string for Color.Empty, so such cells fall back to
					// the system window-text color.
					if (string.IsNullOrEmpty(colorName))
						colorName = ColorTranslator.ToHtml(SystemColors.WindowText);

					gridCell.textColor = colorName;
					gridCell.textAlignment = cell.TextHorizontalAlignment.ToString();
					gridCell.fontStyle = convertFontStyle(cell.FontStyle);
					if (!string.IsNullOrEmpty(cell.FontFamily))
					{
						gridCell.fontFamily = cell.FontFamily;
					}
					// A size of zero or less leaves fontSizeSpecified false, so no fontSize
					// attribute is written.
					if (cell.FontSize > 0)
					{
						gridCell.fontSize = cell.FontSize;
						gridCell.fontSizeSpecified = true;
					}
					if (cell.BackgroundColor != null)
					{
						gridCell.backgroundColor = ColorTranslator.ToHtml((Color)cell.BackgroundColor);
					}
					// Null or empty text leaves the text attribute out and sets textColor to the
					// literal "0".
					if (!string.IsNullOrEmpty(cell.Text))
					{
						gridCell.text = cell.Text;
					}
					else
					{
						gridCell.textColor = "0";
					}

					gridCells.Add(gridCell);
				}

				row.cell = gridCells.ToArray();
				gridRows.Add(row);
			}

			grid.row = gridRows.ToArray();
		}

		/// <summary>
		/// Moves the header cell's text and style onto GridRow attributes. It reads Cells[0], so
		/// each row needs at least one cell whenever a headers-intersection cell is set.
		/// </summary>
		private static void prepareRowHeader(IGridRowData rowData, GridRow row)
		{
			IGridCellData caption = rowData.Cells[0];
			row.caption = caption.Text;
			row.fontStyle = caption.FontStyle.ToString();
			row.textColor = ColorTranslator.ToHtml(caption.TextColor);
			if (!string.IsNullOrEmpty(caption.FontFamily))
			{
				row.fontFamily = caption.FontFamily;
			}
			if (caption.FontSize > 0)
			{
				row.fontSize = caption.FontSize;
				row.fontSizeSpecified = true;
			}

			row.fontStyle = convertFontStyle(caption.FontStyle);
			if (caption.BackgroundColor != null)
			{
				row.headerBackgroundColor = ColorTranslator.ToHtml((Color)caption.BackgroundColor);
			}
		}

		/// <summary>
		///  This method designed to change font style string for "Bold Italic" since its enum value FontStyle.Bold
		///  plus FontStyle.Italic contains ", " so it needs to be changed for xslt transformation.
		/// </summary>
		private static string convertFontStyle(FontStyle fontStyle)
		{
			// Only the exact Bold|Italic value is rewritten. Any other value goes out as its enum
			// text, for example "Bold".
			if (fontStyle == (FontStyle.Bold | FontStyle.Italic))
				return "BoldItalic";

			return fontStyle.ToString();
		}

		#endregion
	}
}
