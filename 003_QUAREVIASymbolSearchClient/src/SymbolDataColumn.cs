/*
 * Extends a DataColumn with three display settings: a default width, a visibility flag and a
 * search-term highlight flag. The properties only store and return their values, with no checks or
 * side effects, and they start at 0 and false.
 */
using System.Data;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;

namespace QUAREVIA.SymbolSearch.Client
{
    internal sealed class SymbolDataColumn : DataColumn
    {
        private int _defaultWidth;
        private bool _visible;
        private bool _isSearchTermHighlighted;

        public int DefaultWidth
        {
            get
            {
                return _defaultWidth;
            }
            set
            {
                _defaultWidth = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public bool IsSearchTermHighlighted
        {
            get
            {
                return _isSearchTermHighlighted;
            }
            set
            {
                _isSearchTermHighlighted = value;
            }
        }
    }
}
