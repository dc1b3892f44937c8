using System;

namespace QUAREVIA.Market.UI.SymbolGroup.COM
{
    /// <summary>
    /// Provides methods for converting SymbolGroupControl bean values to COM types and vice versa.
    /// </summary>
	static internal class SymbolGroupCOMTypesConverter
	{
		/// <summary>
		/// Converts <c>GroupInfo</c> to <see cref="QUAREVIA.Market.UI.SymbolGroup.Controls.GroupInfo"/>.
		/// </summary>
		public static Controls.GroupInfo GetGroup(COMContract.GroupInfo group)
		{
			return new Controls.GroupInfo(group.Name, group.IsReadOnly);
		}

		/// <summary>
		/// Converts <c>SymbolInfo</c> to <see cref="QUAREVIA.Market.UI.SymbolGroup.Controls.SymbolInfo"/>.
		/// </summary>
		public static Controls.SymbolInfo GetSymbol(COMContract.SymbolInfo symbol)
		{
			// Null or empty names become String.Empty and others are upper-cased, so "es" arrives
			// as "ES"; the control can then compare host symbols without regard to case.
			string name = String.IsNullOrEmpty(symbol.Name) ? String.Empty : symbol.Name.ToUpper();
			string displayName = String.IsNullOrEmpty(symbol.DisplayName) ? String.Empty : symbol.DisplayName.ToUpper();
			// Description is passed through unchanged and may be null; only the two name fields
			// are normalized.
			return new Controls.SymbolInfo(name, displayName, symbol.Description, symbol.IsCommodity);
		}

		/// <summary>
		/// Converts array of <c>GroupInfo</c> to array of <see cref="QUAREVIA.Market.UI.SymbolGroup.Controls.GroupInfo"/>.
		/// </summary>
		public static Controls.GroupInfo[] GetGroups(COMContract.GroupInfo[] groups)
		{
			// Unlike GetSymbol, group names are copied exactly as the host sent them, with no null
			// handling or case change.
			return Array.ConvertAll<COMContract.GroupInfo, Controls.GroupInfo>(groups,
				group => new Controls.GroupInfo(group.Name, group.IsReadOnly));
		}

		/// <summary>
		/// Converts array of <c>SymbolInfo</c> to array of <see cref="QUAREVIA.Market.UI.SymbolGroup.Controls.SymbolInfo"/>.
		/// </summary>
		public static Controls.SymbolInfo[] GetSymbols(COMContract.SymbolInfo[] symbols)
		{
			return Array.ConvertAll<COMContract.SymbolInfo, Controls.SymbolInfo>(symbols,
				GetSymbol);
		}

		/// <summary>
		/// Converts array of <see cref="QUAREVIA.Market.UI.SymbolGroup.Controls.SymbolInfo"/> to array of <c>SymbolInfo</c>.
		/// </summary>
		public static COMContract.SymbolInfo[] GetSymbolsCOM(Controls.SymbolInfo[] symbols)
		{
			// The reverse conversion copies fields verbatim, so names already upper-cased by
			// GetSymbol go back to the host in upper case.
			return Array.ConvertAll<Controls.SymbolInfo, COMContract.SymbolInfo>(symbols,
				symbol => new COMContract.SymbolInfo { Name = symbol.Name, DisplayName = symbol.DisplayName, Description = symbol.Description, IsCommodity = symbol.IsCommodity });
		}
	}
}
