using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	/// <summary>
	/// Contains required information about <see cref="ConditionalColoringGroup"/>
	/// </summary>
	internal sealed class ConditionalColoringGroupMetadata : VisualParametersGroupMetadataBase<ConditionalColoringGroup,
		ConditionalColoringGroupParameters>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ConditionalColoringGroupMetadata()
			: base(HELP_ID, Resources.ConditionalColoringGroupCaption, string.Format(Resources.GroupTooltipPattern, Resources.ConditionalColoringGroupCaption))
		{
		}

		/// <summary>
		/// Check if current object has at default values
		/// </summary>
		/// <param name="group">Object to check</param>
		/// <returns>True if object has default values</returns>
		public override bool IsDefault(ConditionalColoringGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			// The default is one condition that is not initialized, not an empty list; an empty
			// list is non-default.
			return group.Conditions.Count == 1 && !group.Conditions[0].IsInitialized;
		}

		/// <summary>
		/// Returns object to default values
		/// </summary>
		/// <param name="group">Object to reset</param>
		public override void Reset(ConditionalColoringGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			// Clearing before adding leaves exactly one blank condition, the shape IsDefault
			// expects.
			group.Conditions.Clear();
			group.Conditions.Add(new SimpleCondition());
		}

		/// <summary>
		/// Returns the metadata of the requested parameter
		/// </summary>
		/// <param name="parameter">The <see cref="ConditionalColoringGroupParameters"/> whose metadata is requested.</param>
		/// <param name="group">The <see cref="ConditionalColoringGroup"/> that metadata will be determined in context of.
		/// <remarks>Passed value can be null.</remarks></param>
		/// <returns>The requested metadata.
		/// <remarks>If there is no metadata for the given parameter then empty one will be returned.</remarks></returns>
		public override IVisualParametersMetadata GetParameterMetadata(ConditionalColoringGroupParameters parameter,
			ConditionalColoringGroup group)
		{
			// No per-parameter captions exist for this group, so callers always get empty
			// metadata here.
			return new VisualParametersMetadataBase(string.Empty, string.Empty);
		}

		/// <summary>
		/// Gets the <see cref="IVisualParametersMetadata"/> associated with the Plus button.
		/// </summary>
		public override IVisualParametersMetadata PlusButtonMetadata
		{
			// A new instance is created on every read, so callers must not rely on reference
			// equality.
			get { return new VisualParametersMetadataBase(string.Empty, Resources.ConditionalColoringGroupPlusButtonTooltip); }
		}

		private const int HELP_ID = 167403;
	}
}
