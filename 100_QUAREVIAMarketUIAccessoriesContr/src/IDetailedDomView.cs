using System;
using System.Drawing;

namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// Interface to provide common part for DOM, Queue Window and Stacks View
	/// </summary>
	public interface IDetailedDomView
	{
		/// <summary>
		/// Happens when View is closing
		/// </summary>
		event EventHandler<EventArgs> Closing;

		/// <summary>
		/// Method to initialize Queue DOM View with symbol Id
		/// </summary>
		/// <param name="symbol">string to initialize the DOM View</param>
		void SetSymbol(string symbol);

		/// <summary>
		/// Method to initialize Queue DOM View with account id
		/// </summary>
		/// <param name="gatewayAccountId">gateway account id</param>
		/// <param name="subAccount">subAccount</param>
		void SetAccount(int gatewayAccountId, string subAccount);

		/// <summary>
		/// Set DetailedDOMColorSettings colors
		/// </summary>
		/// <param name="detailedDOMColorSettings">REM: before calling this method, one must ensure that <see cref="DetailedDomColorSettings"/> was properly initialized</param>
		void SetColorSettings(DetailedDomColorSettings detailedDOMColorSettings);

		/// <summary>
		/// Set price in DetailedDOM.
		/// </summary>
		/// <param name="price">price for setting position of price annotation.</param>
		void SetSelectedPrice(double price);

		/// <summary>
		/// Reset price in DetailedDOM.
		/// </summary>
		void ResetSelectedPrice();

		/// <summary>
		/// Gets whether DomView was in Vertical or Horizontal layout.
		/// </summary>
		bool IsVerticalLayout { get; }

		/// <summary>
		/// Height for vertical layout in pixels
		/// </summary>
		int HeightForVerticalLayout { get; }

		/// <summary>
		/// Width for horizontal layout in pixels
		/// </summary>
		int WidthForHorizontalLayout { get; }

		/// <summary>
		/// Gets the bounding rectangle of the view
		/// </summary>
		Rectangle Rectangle { get; }

		/// <summary>
		/// Gets weather Stacks View is in Page (Panes tab) or not.
		/// </summary>
		bool IsInPage { get; }

		/// <summary>
		/// Close DomView
		/// </summary>
		void Close();
	}
}
