/*
 * Supplies group-level metadata: a caption and tooltip from the base, an optional help id, and
 * metadata for reset and plus buttons, while subclasses decide default checks, resetting and
 * per-parameter metadata. Button metadata is rebuilt on every read, and the reset button's text
 * comes from resources.
 */
using System;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
    internal abstract class VisualParametersGroupMetadataBase<TMetadataGroup, TMetadataEnum> : VisualParametersMetadataBase, IVisualParametersGroupMetadata<TMetadataGroup,TMetadataEnum>
        where TMetadataGroup: VisualParametersGroupBase
    {
        protected VisualParametersGroupMetadataBase(int? helpId, string caption, string toolTip) : base(caption, toolTip)
        {
            HelpId = helpId;
        }

        #region IVisualParametersGroupMetadata<TMetadataGroup, TMetadataEnum>

        public int? HelpId { get; private set; }

        public virtual IVisualParametersMetadata ResetButtonMetadata =>
            new VisualParametersMetadataBase(Resources.ResetButtonName, Resources.ResetButtonTooltip);

        /// <summary>
        /// Virtual so a subclass can give the plus button text; by default both caption and tooltip
        /// are empty.
        /// </summary>
        public virtual IVisualParametersMetadata PlusButtonMetadata => 
            new VisualParametersMetadataBase(String.Empty, String.Empty);

        public abstract bool IsDefault(TMetadataGroup group);

        public abstract void Reset(TMetadataGroup group);

        public abstract IVisualParametersMetadata GetParameterMetadata(TMetadataEnum parameter, TMetadataGroup group);

        #endregion
    }
}
