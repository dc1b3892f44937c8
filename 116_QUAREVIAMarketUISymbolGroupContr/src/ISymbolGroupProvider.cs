/*
 * Declares what a symbol group control needs from its host: keeping named groups of SymbolInfo,
 * resolving a proposed symbol name asynchronously, and launching trading or reporting form
 * closure.
 */
using System;

namespace QUAREVIA.Market.UI.SymbolGroup.Controls
{
	public interface ISymbolGroupProvider
	{
		void AddGroup(string groupName, SymbolInfo[] symbolNames);
		void DeleteGroup(string groupName);
		void ChangeGroup(string groupNameOld, string groupNameNew, SymbolInfo[] symbolNames);
		SymbolInfo[] GetGroupSymbols(string groupName);
		GroupInfo[] GetGroups();

		/// <summary>
		/// Returns nothing; the resolved outcome arrives later through ResolveSymbolCompleted, so a
		/// caller subscribes to that event to get it.
		/// </summary>
		void ResolveSymbolAsync(bool isCommodity, string proposedName);
		event EventHandler<ResolveSymbolCompletedEventArgs> ResolveSymbolCompleted;

		void LaunchTradeInterface(string symbolName);
		void SymbolGroupFormClosed();
	}
}
