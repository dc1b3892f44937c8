/*
 * Splits a text into regular and selected fragments using token ranges, so that matched parts can
 * be drawn differently. Each range marks a selected span from Start up to, but not including, End.
 * The gaps before, between and after the ranges are kept as regular fragments. Ordering and
 * equality compare only the text, case-insensitively in the invariant culture, and ignore the
 * tokens.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{
	internal sealed class StyledText
	{
		public StyledText(string text, TextStyleKind style)
		{
			_text = text;
			_style = style;
		}

		public string Text					{ get { return _text; } }
		public TextStyleKind Style			{ get { return _style; } }

		private readonly string				_text;
		private readonly TextStyleKind		_style;
	}

	internal sealed class TokenedText : IComparable<TokenedText>, IComparable
	{
		public TokenedText(string text, IEnumerable<Range<int>> tokens)
		{
			_text = text;
			splitToFragments(tokens);
		}

		private void splitToFragments(IEnumerable<Range<int>> tokens)
		{
			// Null or empty text, or null tokens, leave the fragment list empty.
			if (string.IsNullOrEmpty(_text) == false && tokens != null)
			{
				int pos = 0;
				Range<int> last = null;
				foreach (Range<int> token in tokens)
				{
					// A gap fragment is added only when a range starts past the current position.
					// For example, "abcdef" with the range 1..3 gives "a" as regular, "bc" as
					// selected and "def" as regular.
					if (token.Start > pos)
						_fragments.Add(new StyledText(_text.Substring(pos, token.Start - pos), TextStyleKind.Regular));
					_fragments.Add(new StyledText(_text.Substring(token.Start, token.End - token.Start), TextStyleKind.Selected));
					pos = token.End;
					last = token;
				}
				// With no tokens the whole text becomes one regular fragment. A trailing fragment
				// is added only when the last range ends before the text does.
				if (last == null || last.End < _text.Length)
					_fragments.Add(new StyledText(_text.Substring(pos), TextStyleKind.Regular));
			}
		}

		public IList<StyledText> Fragments		{ get { return _fragments; } }

		#region System.Object overrides

		public override string ToString()
		{
			return _text;
		}

		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		public override int GetHashCode()
		{
			return string.Concat(_text).GetHashCode();
		}

		public int CompareTo(TokenedText other)
		{
			// A null other compares as smaller, so this instance sorts after it.
			return other != null ? StringComparer.InvariantCultureIgnoreCase.Compare(_text, other._text) : 1;
		}

		#endregion System.Object overrides

		public int CompareTo(object obj)
		{
			return CompareTo(obj as TokenedText);
		}

		private readonly string						_text;
		private readonly List<StyledText>			_fragments = new List<StyledText>();
	}
}
