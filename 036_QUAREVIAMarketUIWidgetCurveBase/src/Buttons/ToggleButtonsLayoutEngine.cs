/*
 * Stacks the container's buttons bottom-up in one centered column of equal-size cells. Every
 * button gets the largest preferred width and height among all the buttons. Walking from the last
 * element to the first, the column starts at the container's bottom edge. Each visible button
 * moves the next slot up by the cell height plus BUTTON_MARGIN.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Charting.Layout;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
    public class ToggleButtonsLayoutEngine : SimpleLayout
    {
        #region Methods

        public override void DoLayout()
        {
            var buttons = Container.Elements;

            var totalCount = 0;
            var maxHeight = 0;
            foreach (var button in buttons)
            {
                var size = button.GetPrefferedSize(Size.Empty);
                totalCount = Math.Max(totalCount, size.Width);
                maxHeight = Math.Max(maxHeight, size.Height);
            }

            var buttonSize = new Size(totalCount, maxHeight);

            // Example: a container at X 0 that is 80 wide, with a widest button of 60, puts every
            // button at X 10.
            var currentX = Container.Extents.X + (Container.Extents.Width - totalCount) / 2;
            var currentY = Container.Extents.Bottom - 1;

            for (var buttonIndex = buttons.Count - 1; buttonIndex >= 0; buttonIndex--)
            {
                var button = buttons[buttonIndex];
                button.Extents = new Rectangle(new Point(currentX, currentY - maxHeight), buttonSize);
                // Hidden buttons still get extents at the current slot but take no space, so the
                // next visible button lands in the same place.
                if (button.Visible)
                {
                    currentY -= maxHeight + BUTTON_MARGIN;
                }
            }
            OnLayoutComplete();
        }
        #endregion

        #region Fields   
        internal const int BUTTON_MARGIN = 3;
        #endregion
    }
}
