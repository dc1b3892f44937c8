/*
 * Pairs a ButtonNameMode with one symbol; both are set only in the constructor and drive equality
 * and hashing.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// Determines ButtonNameMode, if symbol is within the specified symbol list.
	/// </summary>
	public sealed class SpecificButtonNameMode
	{
		public SpecificButtonNameMode(ButtonNameMode buttonNameMode, SymbolId symbolId)
		{
			ButtonNameMode = buttonNameMode;
			SymbolId = symbolId.EnsureArgumentNotNull("symbolId");
		}

		public ButtonNameMode ButtonNameMode { get; private set; }

		public SymbolId SymbolId { get; private set; }

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Both operands are typed object here, so this is a reference check for an instance
			// compared with itself.
			if (this == obj)
			{
				return true;
			}

			// Any other type casts to null and compares unequal.
			var other = obj as SpecificButtonNameMode;
			return other != null && (other.ButtonNameMode == ButtonNameMode && other.SymbolId == SymbolId);
		}

		public override int GetHashCode()
		{
			// Combines the same two fields that Equals compares, so equal instances give the same
			// hash.
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, ButtonNameMode), SymbolId);
		}
	} // class SpecificButtonNameMode
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
