using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// This internal class is intended to not create surface during drawing process. 
    /// The purpose for such behaviour is thread safety.
    /// </summary>
    internal class ChartSurfaceElement : ChartElement
    {
        protected override bool UpdateLayers()
        {
            bool layersUpdated = false;
            ILayer backgroundLayer = DefaultCanvas.GetOrCreateLayer(this.ID, BACKGROUND_LAYER, ZOrderLevel.Surface);
            // The background is filled only while the layer is empty, so later calls leave it
            // untouched and report no update. An unset BackgroundColor falls back to white.
            if (backgroundLayer.IsEmpty)
            {
                object colorProp = DefaultRenderProperties[RenderProperty.BackgroundColor];

                Color color = colorProp == null ? Color.White : (Color)colorProp;
                backgroundLayer.Clear(color);

                layersUpdated = true;
            }
            return layersUpdated;
        }

        private const string BACKGROUND_LAYER = @"SURFACE";
    }
}
