/*
 * Holds the caption and tooltip text for a visual parameter or button, set once in the constructor
 * and read through the metadata interface.
 */
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
    internal class VisualParametersMetadataBase : IVisualParametersMetadata
    {
        public VisualParametersMetadataBase(string caption, string toolTip)
        {
            Caption = caption;
            ToolTip = toolTip;
        }

        #region IVisualParametersMetadata

        public string Caption { get; private set; }

        public string ToolTip { get; private set; }

        #endregion
    }
}
