/*
 * Represents one piece of a symbol entry's text. It is either a token from a field, carrying its
 * position among that field's tokens and a searchable flag, or a literal separator with no field,
 * index -1 and searchable set to false. Equality compares all four properties. The hash uses only
 * the field, which stays consistent with Equals: every separator hashes to -1, and all words from
 * one field share a hash value.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    internal sealed class SymbolEntryWord
    {
        public SymbolEntryWord(SymbolEntryField field, int index, string text, bool searchable)
            :this((SymbolEntryField?)field, index, text, searchable)
        {
        }

        public SymbolEntryWord(string text)
            : this(null, -1, text, false)
        {
        }   
        
        private SymbolEntryWord(SymbolEntryField? field, int index, string text, bool searchable)
        {
            Field = field;
            Index = index;
            // Text may be empty but not null.
            Text = QUAREVIAUtils.EnsureArgumentNotNull(text, "text");
            Searchable = searchable;
        }

        public SymbolEntryField? Field { get; private set; }
        public int Index { get; private set; }
        public string Text { get; private set; }
        public bool Searchable { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as SymbolEntryWord;
            if (other != null)
            {
                return 
                    Field == other.Field
                    &&
                    Index == other.Index
                    &&
                    Text == other.Text
                    &&
                    Searchable == other.Searchable;
            }
            return false;
        }

        public override int GetHashCode()
        {
            if (Field.HasValue)
            {
                return (int)Field.Value;
            }
            return -1;
        }
    }
}
