using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Interactivity;
using QUAREVIA.Framework.UI.Charting.Services;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    public static partial class ScalingUtility
    {
        #region Public methods

        /// <summary>
        /// Starts vertical scaling operation.
        /// </summary>
        /// <param name="element">Chart element that wants to start scaling operation.</param>
        /// <param name="initialMouseLocation">Initial mouse position.</param>
        public static void StartYZooming(ChartElement element, Point initialMouseLocation)
        {
            IInteractionProvider interactionProvider = element.GetService<IInteractionProvider>();
            if ( interactionProvider != null )
            {
                IScaleZOrderService verticalScaleZOrderService 
                    = element.GetService<IVerticalScaleZOrderService>();
                if ( verticalScaleZOrderService != null )
                {
                    Scale verticalScale = verticalScaleZOrderService.ActiveScale;
                    if ( verticalScale != null )
                    {
                        // Nothing starts unless the element can provide an interaction provider
                        // and an active vertical scale.
                        IInteractionListener operation = new VerticalScaleOperation(
                            element, verticalScale, initialMouseLocation);
                        interactionProvider.Capture(operation);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the vertical panning.
        /// </summary>
        /// <param name="services">
        /// Service provider that shall be able to do the following requests:
        /// 1. Query for <see cref="IVerticalScalingService"/>
        /// 2. Query for <see cref="IVerticalScaleZOrderService"/>
        /// </param>
        /// <param name="panShift">Number of points to shift.</param>
        public static void PerformYPanning(ICustomServiceProvider services, double panShift)
        {
            // Zero shifts are ignored so panning mode stays automatic.
            if ( DoubleUtility.Compare(panShift, 0) == 0 )
            {
                return;
            }
            IScaleZOrderService scaleOrderService = services.GetService<IVerticalScaleZOrderService>();
            IScalingService scalingService = services.GetService<IVerticalScalingService>();
            if ( scalingService != null && scaleOrderService != null )
            {
                Scale verticalScale = scaleOrderService.ActiveScale;
                if ( verticalScale != null )
                {
                    scalingService.Pan(verticalScale, panShift);
                    scalingService.SetPanningMode(PanningMode.Manual);
                }
            }
        }

        /// <summary>
        /// Performs vertical zooming.
        /// </summary>
        /// <param name="services">
        /// Service provider that shall be able to do the following requests:
        /// 1. Query for <see cref="IVerticalScalingService"/>
        /// 2. Query for <see cref="IVerticalScaleZOrderService"/>
        /// </param>
        /// <param name="magnifier">Zooming coefficient</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="magnifier"/> is equal or less than zero.</exception>
        public static void PerformYZooming(ICustomServiceProvider services, double magnifier)
        {
            if ( DoubleUtility.Compare(magnifier, 0) == 0 || magnifier < 0 )
            {
                throw new System.ArgumentOutOfRangeException(
                    "magnifier", magnifier, "cannot be less or equal to zero");
            }
            IScaleZOrderService scaleOrderService = services.GetService<IVerticalScaleZOrderService>();
            IScalingService scalingService = services.GetService<IVerticalScalingService>();
            if ( scalingService != null && scaleOrderService != null )
            {
                Scale verticalScale = scaleOrderService.ActiveScale;
                if ( verticalScale != null )
                {
                    scalingService.ZoomRelative(verticalScale, magnifier);
                    // Only panning becomes manual; the zooming mode is left as it was.
                    scalingService.SetPanningMode(PanningMode.Manual);
                }
            }
        }

        #endregion
    }
}
