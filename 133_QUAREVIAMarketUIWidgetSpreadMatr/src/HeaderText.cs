using System;
using System.Diagnostics;


namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	[DebuggerDisplay("{Contract}")]
	public class HeaderText
	{
		public readonly string Symbol = String.Empty;
		public readonly string Suffix = String.Empty;
		public readonly string Contract = String.Empty;

		public static readonly HeaderText Empty = new HeaderText();

		private HeaderText()
		{
		}

		public HeaderText(string contract, string suffix)
		{
			if (!String.IsNullOrEmpty(contract))
			{
				Contract = contract.ToUpper();
			}

			if (!String.IsNullOrEmpty(suffix))
			{
				Suffix = suffix.ToUpper();
			}

			// A null or empty suffix matches every contract, so Symbol becomes the whole contract;
			// when the contract does not end with the suffix, Symbol stays empty and the whole
			// contract is drawn as the suffix part.
			if (Contract.EndsWith(Suffix))
			{
				int symbolLength = Contract.Length - Suffix.Length;
				Symbol = Contract.Substring(0, symbolLength);
			}
			else
			{
				Suffix = Contract;
			}
		}
	}
}
