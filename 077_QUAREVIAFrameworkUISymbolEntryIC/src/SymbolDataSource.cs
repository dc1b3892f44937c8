/*
 * Loads suggestion symbols from a semicolon-delimited file whose first line names the columns,
 * then answers queries through a matcher built over them. Header names are mapped to
 * SymbolEntryField slots, so columns may come in any order and unknown columns are ignored. A
 * missing mandatory header, or a row with the wrong column count, aborts the load with an
 * exception. Rows lacking a mandatory value are logged and skipped. LoadState must finish before
 * FindItems, since only LoadState creates the matcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using Microsoft.VisualBasic.FileIO;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    internal class SymbolDataSource
    {
        #region Public stuff

        public SymbolDataSource(string filePath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(filePath, "filePath");

            _filePath = filePath;
        }

        public AutosuggestTextItem[] FindItems(string text, int itemCount, CancellationToken cancellationToken)
        {
            return _matcher.Matches(text, itemCount, cancellationToken);
        }

        public void LoadState()
        {
            using (TextFieldParser tfp = new TextFieldParser(_filePath))
            {
                tfp.HasFieldsEnclosedInQuotes = true;
                tfp.Delimiters = CsvDelimiters;

                // The header line is split with a plain string split, without the quote handling
                // used for data rows, so header names are matched exactly as written.
                string headersLine = tfp.ReadLine();
                // An empty file makes ReadLine return null, which fails this check.
                QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(headersLine, "Headers line is expected.");
                string[] headers = headersLine.Split(CsvDelimiters, StringSplitOptions.None);
                int valueCount = headers.Length;
                // Maps each column index to a SymbolEntryField value; -1 marks a column with no
                // matching field.
                int[] columnToFieldMap = new int[valueCount];
                // populated with -1
                for (int fromIndex = 0; fromIndex < columnToFieldMap.Length; fromIndex++)
                {
                    columnToFieldMap[fromIndex] = -1;
                }
                foreach (SymbolEntryFieldInfo fieldInfo in SymbolEntry.FieldsInfo)
                {
                    // Case-sensitive exact match against names such as "Source Symbol". If a
                    // header repeats, only its first column is mapped.
                    int toIndex = Array.IndexOf(headers, fieldInfo.Name);
                    QUAREVIAUtils.Verify(!fieldInfo.Mandatory || toIndex >= 0, "Mandatory field '{0}' not found in symbol source file.", fieldInfo.Name);
                    if (toIndex >= 0)
                    {
                        columnToFieldMap[toIndex] = (int)fieldInfo.Field;
                    }
                }

                int lineNumber = 1;
                while (!tfp.EndOfData)
                {
                    lineNumber++;
                    string[] row = tfp.ReadFields();
                    if (row == null || row.Length == 0)
                    {
                        continue;
                    }

                    // A wrong column count stops the whole load. Rows already added stay in
                    // _items, but the matcher is not built.
                    if (row.Length != valueCount)
                    {
                        throw new IOException(string.Format("Invalid symbol file structure: {0} fields expected on line {1} but was {2}", valueCount, lineNumber, row.Length));
                    }

                    // Indexed by field enum value; fields with no column stay null.
                    var fieldValues = new string[SymbolEntry.FieldsInfo.Count];
                    bool itemValid = true;
                    for (int columnIdx = 0; columnIdx < row.Length; columnIdx++)
                    {
                        int fieldValue = columnToFieldMap[columnIdx];
                        // Filters out the -1 entries of unmapped columns.
                        if (Enum.IsDefined(typeof(SymbolEntryField), fieldValue))
                        {
                            string value = row[columnIdx];
                            if (SymbolEntry.GetFieldInfo((SymbolEntryField)fieldValue).Mandatory && string.IsNullOrEmpty(value))
                            {
                                Log.Warn("Mandatory field '{0}' value is missing on line {1} is symbol file. Skipping it.", (SymbolEntryField)fieldValue, lineNumber);
                                itemValid = false;
                                break;
                            }
                            // Only reached when the value passed the mandatory check, so a skipped
                            // row never reaches SymbolEntry.
                            fieldValues[fieldValue] = value;
                        }
                    }
                    if (itemValid)
                    {
                        _items.Add(new SymbolEntry(fieldValues));
                    }
                }
            }
            // Created only after every row has been read.
            _matcher = new AutosuggestItemMatcher(_items);
        }

        private static readonly string[] CsvDelimiters = new[] { ";" };

        #endregion

        #region Fields

        private readonly string _filePath;
        private readonly List<SymbolEntry> _items = new List<SymbolEntry>();
        private AutosuggestItemMatcher _matcher;

        #endregion
    }
}
