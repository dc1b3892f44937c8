using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Menu
{
	/// <summary>
	/// <see cref="MenuCommandEventArgs"/> is used to return menu command information.
	/// </summary>
	internal sealed class MenuCommandEventArgs : System.EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MenuCommandEventArgs"/> class.
		/// </summary>
		/// <param name="menuCommand">Menu command.</param>
		/// <param name="itemTag">Tag of item's command that is selected.</param>
		/// <param name="clickedAreaInfo">Info about area that is clicked.</param>
		public MenuCommandEventArgs(MonitorCommand menuCommand, object itemTag, ViewAreaInfo clickedAreaInfo)
		{
			// Only clickedAreaInfo is required. itemTag may be null when the clicked area is not
			// an item.
			clickedAreaInfo.VerifyArgumentNotNull("clickedAreaInfo");
			// The fields are readonly, so the values cannot change after construction.
			MenuCommand = menuCommand;
			ItemTag = itemTag;
			ClickedAreaInfo = clickedAreaInfo;
		}

		#endregion

		#region Public Fields

		/// <summary>
		/// Menu command.
		/// </summary>
		public readonly MonitorCommand MenuCommand;

		/// <summary>
		/// Tag of item's command that is selected, may be null if <see cref="ClickedAreaInfo"/> doesn't represent item.
		/// </summary>
		public readonly object ItemTag;

		/// <summary>
		/// Info about area that is clicked.
		/// </summary>
		public readonly ViewAreaInfo ClickedAreaInfo;

		#endregion
	}
}
