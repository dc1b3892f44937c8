namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    using System.Drawing;

    using QUAREVIA.Framework.UI.Nugget;
	using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

    /// <summary>
    /// This class represents a view for EmptySpreadNugget.
    /// </summary>
    internal class EmptySpreadNuggetView : SpreadNuggetViewBase, INuggetView
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptySpreadNuggetView"/> class.
        /// </summary>
        /// <param name="nugget">Instance of EmptySpreadNugget.</param>
        public EmptySpreadNuggetView(EmptySpreadNugget nugget) 
            : base(GetStyle<EmptySpreadNuggetStyle>(nugget))
        {
        }

        /// <summary>
        /// Draws the EmptySpreadNugget.
        /// </summary>
        /// <param name="g">Graphics content.</param>
        /// <param name="flags">Nugget flags.</param>
        public void Paint(Graphics g, NuggetRenderFlags flags)
        {
            try
            {
                // A null nugget is passed, so the layout paints only the empty cell.
                Layout.PaintSpreadNugget(g, null, flags);
            }
            catch (System.Exception ex)
            {
                // Errors are reported rather than thrown, so a drawing failure does not stop
                // painting of the rest of the grid.
                ErrorHandlingUtils.HandleError(this, "Unable to draw EmptySpreadNugget. Exception: {0}", ex.ToString());
            }
        }

        #endregion
    }
}
