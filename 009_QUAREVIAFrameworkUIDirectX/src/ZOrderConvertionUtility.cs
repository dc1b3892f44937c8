namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Utility class that is used to determine the Z-order of various external components.
    /// </summary>
    /// <remarks>
    /// All renderers expect Z-order values from 0 to 1. The closer the value is to 0, the 
    /// closer the renderer is to the end user. Thus, all Z-order values should be converted 
    /// to this range. This class centralizes the conversion logic and thus allows to view all 
    /// mappings from different Z-orders to the point allowed by DirectX engine in one place.
    /// 
    /// The whole [0..1] range is split into 4 sub-ranges ("zones"). The narrower the zone is, 
    /// the less critical is the z-order of components that are put to it. For example, TopMost 
    /// components are put into the smallest zone.
    /// 
    /// The '0' value is reserved for "Point at infinity".
    /// </remarks>
    static class ZOrderConvertionUtility
    {
        /// <summary>
        /// Zone base values, largest first; a smaller value is closer to the viewer. Zone widths:
        /// Normal 0.25, AboveNormal 0.4, Overlay 0.25, TopMost 0.1.
        /// </summary>
        private const float NORMAL_OFFSET        = 1.0f;
        private const float ABOVE_NORMAL_OFFSET  = 0.75f;
        private const float OVERLAY_OFFSET       = 0.35f;
        private const float TOPMOST_OFFSET       = 0.1f;

        /// <summary>
        /// Converts a specified ZOrderOffset to the value used by Simple2DRenderer.
        /// </summary>
        /// <param name="offset">Z-order offset.</param>
        /// <returns>Converted z-order.</returns>
        public static float ConvertForSimple2DRenderer(ZOrderOffset offset)
        {
            // No relative offset, so Simple2DRenderer output sits exactly on the zone base, behind
            // image and text output of the same zone.
            return convert(offset, 0.0f);
        }

        /// <summary>
        /// Converts a specified ZOrderOffset to the value used by ImageRenderer.
        /// </summary>
        /// <param name="offset">Z-order offset.</param>
        /// <returns>Converted z-order.</returns>
        public static float ConvertForImageRenderer(ZOrderOffset offset)
        {
            // Image output is pulled 0.075 toward the viewer, e.g. Normal gives 0.925 and TopMost
            // gives 0.025.
            return convert(offset, TOPMOST_OFFSET * 0.75f);
        }

        /// <summary>
        /// Converts a specified ZOrderOffset to the value used by TextRenderer.
        /// </summary>
        /// <param name="offset">Z-order offset.</param>
        /// <returns>Converted z-order.</returns>
        public static float ConvertForTextRenderer(ZOrderOffset offset)
        {
            // Text output is pulled 0.05 toward the viewer, so it lands in front of
            // Simple2DRenderer output and behind image output of the same zone, e.g. Normal gives
            // 0.95.
            return convert(offset, TOPMOST_OFFSET * 0.5f);
        }

        /// <summary>
        /// Result is the zone base minus relativeOffset; relativeOffset must stay below the 0.1
        /// TopMost base to keep results above the reserved 0 value.
        /// </summary>
        private static float convert(ZOrderOffset zOrderOffset, float relativeOffset)
        {
            switch (zOrderOffset)
            {
                case ZOrderOffset.Normal:
                    return NORMAL_OFFSET - relativeOffset;
                case ZOrderOffset.AboveNormal:
                    return ABOVE_NORMAL_OFFSET - relativeOffset;
                case ZOrderOffset.Overlay:
                    return OVERLAY_OFFSET - relativeOffset;
                case ZOrderOffset.TopMost:
                    return TOPMOST_OFFSET - relativeOffset;

                // Unknown values are reported through Verify and then fall back to the Normal
                // base, the farthest plane.
                default:
                    QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.Verify(false, "[ZOrderConvertionUtility.convert] Invalid ZOrderOffset type: {0}.", zOrderOffset);
                    return NORMAL_OFFSET;
            }
        }
    }
}
