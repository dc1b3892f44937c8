using System.Drawing;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents
{
	#region Interfaces

	/// <summary>
	/// Interface for visual components
	/// </summary>
	internal interface IVisualComponent
    {
        /// <summary>
		/// Returns true if visual component is visible
		/// </summary>
		bool Visible { get; }

		/// <summary>
		/// Draw visual component
		/// </summary>
		/// <param name="g">Graphic surface</param>        
		void Draw(Graphics g);
	}

	#endregion
}
