/*
 * Holds one symbol record as an array of strings indexed by SymbolEntryField value, together with
 * a static table that gives each field its file header name and whether it is mandatory. The
 * static constructor checks that this table covers every enum member exactly once. Words splits
 * every field value for matching; DisplayWords builds the visible line from selected fields joined
 * by literal separators; DisplayText concatenates the display words. All three are computed on
 * first access and cached. Only words from the search fields are marked searchable. GetWords and
 * GetDisplayWords are virtual, so subclasses can change both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    internal class SymbolEntry
    {
        #region Static stuff

        protected const SymbolEntryField ValueField = SymbolEntryField.Symbol;
        /// <summary>
        /// Words from the other fields (Exchange, Type, Volume, SymbolPrefix) still appear in Words
        /// but are marked not searchable.
        /// </summary>
        private static readonly SymbolEntryField[] _searchFields =
        {
            SymbolEntryField.SymbolSuffix,
            SymbolEntryField.Description, 
            SymbolEntryField.Symbol, 
            SymbolEntryField.SourceSymbol,
            SymbolEntryField.Vernacular,
            SymbolEntryField.HiddenField
        };

        static SymbolEntry()
        {
            // Names must match the symbol file headers exactly; Symbol and Symbol Suffix are the
            // two mandatory fields.
            _fieldsInfo = new Dictionary<SymbolEntryField, SymbolEntryFieldInfo>
            {
                {SymbolEntryField.Symbol, new SymbolEntryFieldInfo(SymbolEntryField.Symbol, "Symbol", true)},
                {SymbolEntryField.Description, new SymbolEntryFieldInfo(SymbolEntryField.Description, "Description", false)},
                {SymbolEntryField.Exchange, new SymbolEntryFieldInfo(SymbolEntryField.Exchange, "Exchange", false)},
                {SymbolEntryField.Type, new SymbolEntryFieldInfo(SymbolEntryField.Type, "Type", false)},
                {SymbolEntryField.SourceSymbol, new SymbolEntryFieldInfo(SymbolEntryField.SourceSymbol, "Source Symbol", false)},
                {SymbolEntryField.Volume, new SymbolEntryFieldInfo(SymbolEntryField.Volume, "Volume", false)},
                {SymbolEntryField.Vernacular, new SymbolEntryFieldInfo(SymbolEntryField.Vernacular, "Vernacular", false)},
                {SymbolEntryField.SymbolPrefix, new SymbolEntryFieldInfo(SymbolEntryField.SymbolPrefix, "Symbol Prefix", false)},
                {SymbolEntryField.SymbolSuffix, new SymbolEntryFieldInfo(SymbolEntryField.SymbolSuffix, "Symbol Suffix", true)},
                {SymbolEntryField.HiddenField, new SymbolEntryFieldInfo(SymbolEntryField.HiddenField, "Hidden Field", false)},
            };

            // If a check fails, the static constructor throws, and every later use of SymbolEntry
            // then fails with a type initialization error.
            Array values = Enum.GetValues(typeof(SymbolEntryField));
            foreach (SymbolEntryField field in values)
            {
                QUAREVIAUtils.Verify(_fieldsInfo.ContainsKey(field), "SymbolEntry.FieldsInfo collection missed info about SymbolEntryField.{0}.", field);
            }

            QUAREVIAUtils.Verify(_fieldsInfo.Count == values.Length, "SymbolEntry.FieldsInfo collection content doesn't match SymbolEntryField enum content.");
        }

        #endregion

        #region Public stuff

        /// <summary>
        /// The array is stored as given, so changing it later would leave the cached words and text
        /// out of date. Entries may be null when the file had no column for that field.
        /// </summary>
        public SymbolEntry(string[] fieldValues)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(fieldValues, "fieldValues");
            QUAREVIAUtils.VerifyArgument(fieldValues.Length == FieldsInfo.Count, "Unexpected symbol entry field value count.");

            _fieldValues = fieldValues;
        }

        public static ICollection<SymbolEntryFieldInfo> FieldsInfo
        {
            get { return _fieldsInfo.Values; }
        }

        public static SymbolEntryFieldInfo GetFieldInfo(SymbolEntryField field)
        {
            return _fieldsInfo[field];
        }

        /// <summary>
        /// Relies on the enum's integer values running 0 to 9, in step with the array positions.
        /// </summary>
        public string GetFieldValue(SymbolEntryField field)
        {
            return _fieldValues[(int)field];
        }

        public string GetValueFieldValue()
        {
            return GetFieldValue(ValueField);
        }

        /// <summary>
        /// Cached after first use; the field values never change, so the cached result stays
        /// correct.
        /// </summary>
        public SymbolEntryWord[] Words
        {
            get
            {
                if (_words == null)
                {
                    _words = GetWords();
                }

                return _words;
            }
        }

        public SymbolEntryWord[] DisplayWords
        {
            get
            {
                if (_displayWords == null)
                {
                    _displayWords = GetDisplayWords();
                }

                return _displayWords;
            }
        }

        public string DisplayText
        {
            get
            {
                if (_displayText == null)
                {
                    _displayText = getDisplayText(DisplayWords);
                }

                return _displayText;
            }
        }
        
        #endregion

        #region Protected helpers

        /// <summary>
        /// Walks the fields in enum declaration order. Word indexes restart at 0 for each field.
        /// </summary>
        protected virtual SymbolEntryWord[] GetWords()
        {
            var words = new List<SymbolEntryWord>();

            var fieldValues = Enum.GetValues(typeof(SymbolEntryField));
            foreach (SymbolEntryField field in fieldValues)
            {
                var fieldValueWords = GetFieldValueWords(field);
                words.AddRange(fieldValueWords);
            }

            return words.ToArray();
        }

        /// <summary>
        /// Example: suffix "ES", description "E-mini", symbol "EP", with empty source symbol and
        /// vernacular, gives "ES - E-mini (EP)". Optional parts are omitted together with their
        /// separators.
        /// </summary>
        protected virtual SymbolEntryWord[] GetDisplayWords()
        {
            var result = new List<SymbolEntryWord>();

            result.AddRange(GetFieldValueWords(SymbolEntryField.SymbolSuffix));
            if (!string.IsNullOrEmpty(GetFieldValue(SymbolEntryField.Description)))
            {
                result.Add(new SymbolEntryWord(" - "));
                result.AddRange(GetFieldValueWords(SymbolEntryField.Description));
            }
            result.Add(new SymbolEntryWord(" ("));

            result.AddRange(GetFieldValueWords(SymbolEntryField.Symbol));
            if (!string.IsNullOrEmpty(GetFieldValue(SymbolEntryField.SourceSymbol)))
            {
                result.Add(new SymbolEntryWord(", "));
                result.AddRange(GetFieldValueWords(SymbolEntryField.SourceSymbol));
            }
            if (!string.IsNullOrEmpty(GetFieldValue(SymbolEntryField.Vernacular)))
            {
                result.Add(new SymbolEntryWord(", "));
                result.AddRange(GetFieldValueWords(SymbolEntryField.Vernacular));
            }

            result.Add(new SymbolEntryWord(")"));
            
            return result.ToArray();
        }

        /// <summary>
        /// Splits with delimiters kept, so the tokens concatenate back to the exact value. Example:
        /// "E-mini" gives "E", "-", "mini" at indexes 0, 1 and 2.
        /// </summary>
        protected IEnumerable<SymbolEntryWord> GetFieldValueWords(SymbolEntryField field)
        {
            var result = new List<SymbolEntryWord>();
            
            string fieldValue = GetFieldValue(field);
            if (string.IsNullOrEmpty(fieldValue))
            {
                return result;
            }

            var fieldValueWords = WordSplitter.Split(fieldValue, false);
            for (int wordIdx = 0; wordIdx < fieldValueWords.Length; wordIdx++)
            {
                string fieldValueWord = fieldValueWords[wordIdx];
                // WordSplitter emits each delimiter as its own one-character token, so this check
                // excludes every delimiter token.
                bool isSearchableWord = !(fieldValueWord.Length == 1 && WordSplitter.IsDelimiter(fieldValueWord[0])) && IsSearchField(field);
                var word = new SymbolEntryWord(field, wordIdx, fieldValueWord, isSearchableWord);
                result.Add(word);
            }
            return result;
        }

        protected static bool IsSearchField(SymbolEntryField field)
        {
            return Array.IndexOf(_searchFields, field) >= 0;
        }

        #endregion

        #region Private helpers

        private static string getDisplayText(IEnumerable<SymbolEntryWord> displayWords)
        {
            var sb = new StringBuilder();
            foreach (var word in displayWords)
            {
                sb.Append(word.Text);
            }
            return sb.ToString();
        }

        #endregion

        #region Fields

        private readonly string[] _fieldValues;
        private static readonly IDictionary<SymbolEntryField, SymbolEntryFieldInfo> _fieldsInfo;

        private SymbolEntryWord[] _words;
        private SymbolEntryWord[] _displayWords;
        private string _displayText;

        #endregion
    }
}
