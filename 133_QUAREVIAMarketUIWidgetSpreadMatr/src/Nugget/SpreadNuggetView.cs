namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    using System.Drawing;

    using QUAREVIA.Framework.UI.Nugget;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

    /// <summary>
    /// This class represents a view for SpreadNugget: the layout of its style paints the nugget.
    /// </summary>
    internal class SpreadNuggetView : SpreadNuggetViewBase, INuggetView
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadNuggetView"/> class.
        /// </summary>
        /// <param name="nugget">Instance of SpreadNugget.</param>
        public SpreadNuggetView(SpreadNugget nugget)
            : base(GetStyle<SpreadNuggetStyle>(nugget))
        {
            _nugget = nugget;
        }

        /// <summary>
        /// Draws the SpreadNugget.
        /// </summary>
        /// <param name="g">Graphics content.</param>
        /// <param name="flags">Nugget flags.</param>
        public void Paint(Graphics g, NuggetRenderFlags flags)
        {
            try
            {
                // The data and metadata changed since the last paint are taken first.
                _nugget.Update();
                Layout.PaintSpreadNugget(g, _nugget, flags);
            }
            catch (System.Exception ex)
            {
                // Errors are reported rather than thrown, so a drawing failure does not stop
                // painting of the rest of the grid.
                ErrorHandlingUtils.HandleError(this, "Unable to draw SpreadNugget. Exception: {0}", ex.ToString());
            }
        }

        #endregion

        #region Fields

        private readonly SpreadNugget _nugget;

        #endregion
    }
}
