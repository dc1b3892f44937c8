/*
 * Container for a column of toggle buttons: it fills its own background panel, sizes itself to its
 * widest child, and hands placement to ToggleButtonsLayoutEngine. Setting Appearance pushes the
 * new style to each child that is a ToggleButton. SplitButton returns the first child of that
 * type, or null when there is none.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Rendering;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
    public class ToggleButtonsContainerChartElement : ChartElement
    {
        #region Constants

        private const string BUTTONS_PANEL = "ButtonsPanel";

        #endregion        
       #region Properties
        public AppearanceStyle Appearance
        {
            get { return _appearance; }
            set
            {
                // An unchanged value returns early, so children are only updated on a real change.
                if (_appearance == value)
                {
                    return;
                }

                _appearance = value;

                foreach (var element in Elements)
                {
                    var button = element as ToggleButton;

                    if (null != button)
                    {
                        button.Appearance = _appearance;
                    }
                }
            }
        }

        public SplitButton SplitButton
        {
            get
            {
                foreach (var elementButton in Elements)
                {
                    if (elementButton is SplitButton)
                    {
                        // Only the first SplitButton in element order is returned.
                        return elementButton as SplitButton;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Methods

        protected override LayoutEngine CreateLayoutEngine()
        {
            return new ToggleButtonsLayoutEngine {Container = this};
        }

        public override Size GetPrefferedSize(Size proposedSize)
        {
            // Before initialization the proposed size is returned unchanged.
            if (IsInitialized)
            {
                var maxWidth = 0;
                
                foreach (var element in Elements)
                {
                    var preferredSize = element.GetPrefferedSize(Size.Empty);
                    maxWidth = Math.Max(maxWidth, preferredSize.Width);
                }
                // Adds 2 pixels to the widest child's preferred width and keeps the proposed
                // height; e.g. children 60 and 72 wide give a width of 74.
                return new Size(maxWidth + 2, proposedSize.Height);
            }
            return proposedSize;
        }

        protected override bool UpdateLayers()
        {
            var changed = false;

            var buttonsPanelLayer = DefaultCanvas.GetOrCreateLayer(ID, BUTTONS_PANEL, ZOrderLevel.BACKGROUND);
            // The fill is drawn once per layer reset and not while hidden; true reports that the
            // layer was painted.
            if (buttonsPanelLayer.IsEmpty && Visible)
            {
                buttonsPanelLayer.FillColor(PropertiesUtils.GetProperty<Color>(DefaultRenderProperties, RenderProperty.TOGGLE_BUTTONS_CONTAINER_BACK_COLOR));
                buttonsPanelLayer.FillRectangle(Extents.Left, Extents.Top, Extents.Width, Extents.Height);
                changed = true;
            }

            return changed;
        }

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return false;
        }
        #endregion

        #region Fields

        /// <summary>
        /// New containers start with the Options style, and this value is pushed to the children
        /// whenever it changes.
        /// </summary>
        private AppearanceStyle _appearance = AppearanceStyle.Options;

        #endregion
    }
}
