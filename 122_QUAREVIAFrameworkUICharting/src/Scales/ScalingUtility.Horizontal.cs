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
        /// Resets horizontal and vertical scaling to automatic modes.
        /// </summary>
        /// <param name="services">
        /// Service provider that shall be able to do the following requests:
        /// 1. Query for <see cref="IHorizontalScalingService"/>
        /// 2. Query for <see cref="IVerticalScalingService"/>
        /// </param>
        public static void ResetToDefault(ICustomServiceProvider services)
        {
            IScalingService horizontalScalingService = services.GetService<IHorizontalScalingService>();
            if ( horizontalScalingService != null )
            {
                // Only panning is reset horizontally; vertical scaling resets both panning and
                // zooming.
                horizontalScalingService.SetPanningMode(PanningMode.Auto);
            }
            IScalingService verticalScalingService = services.GetService<IVerticalScalingService>();
            if ( verticalScalingService != null )
            {
                verticalScalingService.SetPanningMode(PanningMode.Auto);
                verticalScalingService.SetZoomingMode(ZoomingMode.Auto);
            }
        }

        /// <summary>
        /// Performs the horizontal panning.
        /// </summary>
        /// <param name="services">
        /// Service provider that shall be able to do the following requests:
        /// 1. Query for <see cref="IHorizontalScalingService"/>
        /// 2. Query for <see cref="IHorizontalScaleZOrderService"/>
        /// </param>
        /// <param name="panShift">Number of points to shift.</param>
        public static void PerformXPanning(ICustomServiceProvider services, double panShift)
        {
            // A zero shift returns early so it does not switch the scale into manual panning mode.
            if ( DoubleUtility.Compare(panShift, 0) == 0 )
            {
                return;
            }
            IScaleZOrderService scaleOrderService = services.GetService<IHorizontalScaleZOrderService>();
            IScalingService scalingService = services.GetService<IHorizontalScalingService>();
            if ( scalingService != null && scaleOrderService != null )
            {
                Scale horizontalScale = scaleOrderService.ActiveScale;
                if ( horizontalScale != null )
                {
                    
                    scalingService.Pan(horizontalScale, panShift);
                    // Any explicit pan switches to manual mode, so the scale stops following new
                    // data automatically.
                    scalingService.SetPanningMode(PanningMode.Manual);
                }
            }
        }

        /// <summary>
        /// Starts scales XY panning operation.
        /// </summary>
        /// <param name="services">
        /// Service provider that shall be able to do the following requests:
        /// 1. Query for <see cref="IInteractionProvider"/>
        /// </param>
        /// <param name="initialMouseLocation">Initial mouse position.</param>
        public static void StartXYPaning(ICustomServiceProvider services, Point initialMouseLocation)
        {
            IInteractionProvider interactionProvider = services.GetService<IInteractionProvider>();
            if ( interactionProvider != null )
            {
                IScaleZOrderService horizontalScaleZOrderService
                    = services.GetService<IHorizontalScaleZOrderService>();
                IScaleZOrderService verticalScaleZOrderService 
                    = services.GetService<IVerticalScaleZOrderService>();
                if ( horizontalScaleZOrderService != null && verticalScaleZOrderService != null )
                {
                    Scale horizontalScale = horizontalScaleZOrderService.ActiveScale;
                    Scale verticalScale = verticalScaleZOrderService.ActiveScale;
                    if ( horizontalScale != null && verticalScale != null )
                    {
                        // The operation captures mouse input and pans both active scales until the
                        // interaction ends; with either scale missing nothing starts.
                        IInteractionListener operation = new ScalesPanOperation(
                            services, horizontalScale, verticalScale, initialMouseLocation);
                        interactionProvider.Capture(operation);
                    }
                }
            }
        }

        /// <summary>
        /// Starts horizontal scaling operation.
        /// </summary>
        /// <param name="element">Element that wants to start scaling operation.</param>
        /// <param name="initialMouseLocation">Initial mouse position.</param>
        public static void StartXZooming(ChartElement element, Point initialMouseLocation)
        {
            IInteractionProvider interactionProvider = element.GetService<IInteractionProvider>();
            if ( interactionProvider != null )
            {
                IScaleZOrderService horizontalScaleZOrderService = element.GetService<IHorizontalScaleZOrderService>();
                if ( horizontalScaleZOrderService != null )
                {
                    Scale horizontalScale = horizontalScaleZOrderService.ActiveScale;
                    if ( horizontalScale != null )
                    {
                        IInteractionListener operation = new HorizontalScaleOperation(
                            element, horizontalScale, initialMouseLocation);
                        interactionProvider.Capture(operation);
                    }
                }
            }
        }

        /// <summary>
        /// Performs horizontal zooming.
        /// </summary>
        /// <param name="services">
        /// Service provider that shall be able to do the following requests:
        /// 1. Query for <see cref="IHorizontalScalingService"/>
        /// 2. Query for <see cref="IHorizontalScaleZOrderService"/>
        /// </param>
        /// <param name="magnifier">Zooming coefficient</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="magnifier"/> is equal or less than zero.</exception>
        public static void PerformXZooming(ICustomServiceProvider services, double magnifier)
        {
            // Rejects zero, anything within DoubleUtility tolerance of zero, and negatives,
            // because the factor multiplies the current zoom.
            if ( DoubleUtility.Compare(magnifier, 0) == 0 || magnifier < 0 )
            {
                throw new System.ArgumentOutOfRangeException(
                    "magnifier", magnifier, "cannot be less or equal to zero");
            }
            IScaleZOrderService scaleOrderService = services.GetService<IHorizontalScaleZOrderService>();
            IScalingService scalingService = services.GetService<IHorizontalScalingService>();
            if ( scalingService != null && scaleOrderService != null )
            {
                Scale horizontalScale = scaleOrderService.ActiveScale;
                if ( horizontalScale != null )
                {
                    scalingService.ZoomRelative(horizontalScale, magnifier);
                    // Zooming also switches panning to manual, so the zoomed view is not moved
                    // back automatically.
                    scalingService.SetPanningMode(PanningMode.Manual);
                }
            }
        }
        #endregion
    }
}
