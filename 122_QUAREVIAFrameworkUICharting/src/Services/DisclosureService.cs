using System;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>Defines a disclosure action.</summary>
	public enum DisclosureAction
	{ 
		/// <summary>Specifies close the disclosure.</summary>
		Close,
		/// <summary>Specifies open the disclosure.</summary>
		Open,
		/// <summary>The curve control's names of the open slider (shown, its points on).</summary>
		Opened = Open,
		Point = Open,
		/// <summary>The curve control's names of the closed slider (hidden, removed).</summary>
		Closed = Close,
		Remove = Close
	}

	/// <summary>Defines the countractual role for service which provides disclosure capabilities.</summary>
	public interface IDisclosureService
	{
		/// <summary>Gets or sets a DisclosureAction.</summary>
		DisclosureAction Action { get; set; }
		/// <summary>Opens the disclosure.</summary>
		void Open();
		/// <summary>Closes the disclosure.</summary>
		void Close();
	}
}
