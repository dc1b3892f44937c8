namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    using QUAREVIA.Framework.UI.Nugget;
	using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

    /// <summary>
    /// This class represents an Empty Spread Widget Nugget.
    /// It is used to display the TableBuilder in an empty widget state.
    /// </summary>
    public class EmptySpreadNugget : NuggetBase
    {
        #region Construction & Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptySpreadNugget"/> class.
        /// </summary>
        /// <param name="container">The nugget container associated with the object.</param>
        public EmptySpreadNugget(INuggetContainer container)
            : base(container)
        {

        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Gets the default nugget view associated with the nugget.
        /// </summary>
        /// <returns>Default nugget view associated with the nugget.</returns>
        protected override INuggetView GetDefaultView()
        {
            // The view's constructor reads its style through GetStyle, so the style type built
            // below must be EmptySpreadNuggetStyle.
            return new EmptySpreadNuggetView(this);
        }

        /// <summary>
        /// Gets the default nugget style associated with the nugget.
        /// </summary>
        /// <returns>Default nugget style associated with the nugget.</returns>
        protected override INuggetStyle GetDefaultStyle()
        {
            // A fresh spread style supplies inherited values to the empty nugget's style.
            var inheritanceProvider = new SpreadNuggetStyle();
            return new EmptySpreadNuggetStyle(inheritanceProvider);
        }

        #endregion
    }
} // namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
