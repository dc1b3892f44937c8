/*
 * An unchangeable description of a market symbol, checked when it is built, whose identity is its
 * name alone: equality and hashing ignore the display name, description and commodity flag.
 */
using System;

namespace QUAREVIA.Market.UI.SymbolGroup.Controls
{
	public sealed class SymbolInfo
	{
		/// <summary>
		/// Uses the name as the display name, with an empty description and a non-commodity flag.
		/// </summary>
		public SymbolInfo(string name) : this(name, name, string.Empty, false)
		{
		}

		public SymbolInfo(string name, string displayName, string description, bool isCommodity)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (name.Length == 0)
			{
				throw new ArgumentException("Empty symbol name.", "name");
			}
			if (description == null)
			{
				description = string.Empty;
			}
			_name           = name;
			// A null or empty display name falls back to the name, so new SymbolInfo("X", "",
			// null, true) shows "X" with an empty description.
			_displayName    = string.IsNullOrEmpty(displayName) ? name : displayName;
			_description    = description;
			_isCommodity    = isCommodity;
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public string DisplayName
		{
			get
			{
				return _displayName;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
		}

		public bool IsCommodity
		{
			get
			{
				return _isCommodity;
			}
		}

		public override string ToString()
		{
			return _name;
		}

		public override bool Equals(object obj)
		{
			SymbolInfo symbolInfo = obj as SymbolInfo;
			// String equality here is ordinal and case-sensitive, so "ab" and "AB" are different
			// symbols; GetHashCode agrees with this.
			return symbolInfo != null && _name.Equals(symbolInfo._name);
		}

		public override int GetHashCode()
		{
			return _name.GetHashCode();
		}

		private readonly string  _name;
		private readonly string  _displayName;
		private readonly string  _description;
		private readonly bool    _isCommodity;
	}
} 
