using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	/// <summary>
	/// Contains metadata settings information
	/// </summary>
	internal sealed class SimpleFilterMetadata : VisualParametersGroupMetadataBase<SimpleFilter, SimpleFilterParameters>, ISimpleFilterMetadata
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SimpleFilterMetadata()
			: base(null, string.Empty, string.Empty) { }

		/// <summary>
		/// Check if current object has at default values
		/// </summary>
		/// <param name="group">Object to check</param>
		/// <returns>True if object has default values</returns>
		public override bool IsDefault(SimpleFilter group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			if (group.Operator != DEFAULT_OPERATOR)
				return false;
			// Only the first entry is compared, so a group keeps its default state whatever sits
			// in the second entry; an empty array counts as non-default rather than throwing.
			if (group.Parameters.Length < 1 || group.Parameters[0] != DEFAULT_OPERATOR_VALUE)
				return false;
			// A default filter targets no column; any selected column makes the filter non-default
			// even when operator and value match.
			if (group.ColumnId != null)
				return false;
			return true;
		}

		/// <summary>
		/// Returns object to default values
		/// </summary>
		/// <param name="group">Object to reset</param>
		public override void Reset(SimpleFilter group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			group.Operator = DEFAULT_OPERATOR;
			// Reset writes two entries while IsDefault reads only the first, so a reset group
			// passes IsDefault and a single-entry array also passes.
			group.Parameters = new string[] { DEFAULT_OPERATOR_VALUE, DEFAULT_OPERATOR_VALUE };
			group.ColumnId = null;
		}

		/// <summary>
		/// Returns the metadata of the requested parameter
		/// </summary>
		/// <param name="parameter">The <see cref="SimpleFilterParameters"/> whose metadata is requested.</param>
		/// <param name="group">The <see cref="SimpleFilter"/> that metadata will be determined in context of.
		/// <remarks>Passed value can be null.</remarks></param>
		/// <returns>The requested metadata.
		/// <remarks>If there is no metadata for the given parameter then empty one will be returned.</remarks></returns>
		public override IVisualParametersMetadata GetParameterMetadata(SimpleFilterParameters parameter, SimpleFilter group)
		{
			switch (parameter)
			{
				case SimpleFilterParameters.ColumnTypeName:
					return new VisualParametersMetadataBase(string.Empty, Properties.Resources.SimpleFilterColumnTypeNameTooltip);
				case SimpleFilterParameters.ColumnGroupTypeName:
					return new VisualParametersMetadataBase(string.Empty, Properties.Resources.SimpleFilterColumnGroupTypeNameTooltip);
				case SimpleFilterParameters.ConditionOperatorName:
					return new VisualParametersMetadataBase(string.Empty, Properties.Resources.SimpleFilterConditionOperatorTooltip);
				case SimpleFilterParameters.RemoveConditionButton:
					return new VisualParametersMetadataBase(string.Empty, Properties.Resources.SimpleFilterRemoveConditionButtonTooltip);
				default:
					return new VisualParametersMetadataBase(string.Empty, string.Empty);
			}
		}

		#region ISimpleFilterMetadata Members

		/// <summary>
		/// Returns dual map of caption/condition operator pairs available for SimpleFilter 
		/// </summary>
		IReadOnlyDualMap<string, ConditionOperator> ISimpleFilterMetadata.ConditionOperatorCaptions
		{
			// The captions are shared with SimpleConditionMetadata, so both editors always list
			// the same operators under the same labels.
			get { return SimpleConditionMetadata.ConditionOperatorCaptions; }
		}

		#endregion

		private const ConditionOperator DEFAULT_OPERATOR = ConditionOperator.EqualsTo;
		/// <summary>
		/// The default value is the text "0", not a number, and is compared by string equality, so
		/// "0.0" or " 0" is not default.
		/// </summary>
		private const string DEFAULT_OPERATOR_VALUE = "0";
	}
}
