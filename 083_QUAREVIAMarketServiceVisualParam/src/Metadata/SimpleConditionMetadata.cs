/*
 * Describes a simple condition rule: default back and fore colors, a default operator with empty
 * operand values, a check and a reset against those defaults, and captions and tooltips for each
 * editor parameter. formatOperator turns a ConditionOperator into its caption. That one function
 * feeds both the Operator label and the static caption-to-operator map, so the label shown for an
 * operator is the key the map finds it under. formatHeader builds a one-line summary of a
 * condition by placing the operator caption and operand values into resource patterns.
 * GetParameterMetadata routes each SimpleConditionParameters value to a fixed label, to
 * formatOperator or to formatHeader.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	internal sealed class SimpleConditionMetadata : VisualParametersGroupMetadataBase<SimpleCondition, SimpleConditionParameters>, ISimpleConditionMetadata
	{
		/// <summary>
		/// Internal and static, so other classes in the assembly read the same map without an
		/// instance. It is built from Resources once, at type initialization.
		/// </summary>
		internal static readonly IReadOnlyDualMap<string, ConditionOperator> ConditionOperatorCaptions = createConditionOperatorCaptions();
		/// <summary>
		/// Theming default shared with other code. IsDefault compares against it and Reset assigns
		/// it.
		/// </summary>
		private static readonly Color DefaultBackColor = DefaultColors.DefaultOrangeColor;
		private static readonly Color DefaultForeColor = Color.Black;
		private const ConditionOperator DefaultOperator = ConditionOperator.HasValue;
		/// <summary>
		/// An empty string is the default operand. Reset stores two of them, one for each end of a
		/// Between range.
		/// </summary>
		private const string DefaultOperatorValue = "";

		/// <summary>
		/// No help id and no tooltip are passed, and the caption is a fixed string rather than a
		/// resource.
		/// </summary>
		public SimpleConditionMetadata()
			: base(null, "Simple Condition", null)
		{
		}

		#region VisualParametersGroupMetadataBase Overrides

		public override bool IsDefault(SimpleCondition group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			// A rule counts as default only if the back color is both enabled and equal to the
			// default. A matching color that is switched off still counts as changed, and the fore
			// color check below works the same way.
			if (!group.IsBackColorUsed || group.BackColor != DefaultBackColor)
			{
				return false;
			}
			if (!group.IsForeColorUsed || group.ForeColor != DefaultForeColor)
			{
				return false;
			}
			if (group.Operator != DefaultOperator)
			{
				return false;
			}
			// Every operand must equal the empty string by value, so a null entry fails. An empty
			// list passes, because All is true when there are no elements. A null Parameters list
			// makes All throw ArgumentNullException.
			return group.Parameters.All(parameter => parameter == DefaultOperatorValue);
		}

		public override void Reset(SimpleCondition group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");

			group.BackColor = DefaultBackColor;
			group.IsBackColorUsed = true;
			group.ForeColor = DefaultForeColor;
			group.IsForeColorUsed = true;
			group.Operator = DefaultOperator;
			// Two operands are stored so that Between and NotBetween in formatHeader can read
			// indexes 0 and 1 after a reset.
			group.Parameters = new[] { DefaultOperatorValue, DefaultOperatorValue };
		}

		public override IVisualParametersMetadata GetParameterMetadata(SimpleConditionParameters parameter, SimpleCondition group)
		{
			switch (parameter)
			{
				// None has no metadata and yields null.
				case SimpleConditionParameters.None:
					return null;

				case SimpleConditionParameters.Operator:
					// Only the Operator and Header cases check the group, so only they require it
					// to be non-null; the other cases accept a null group.
					QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
					return new VisualParametersMetadataBase(formatOperator(group.Operator), Resources.SimpleConditionOperatorTooltip);

				case SimpleConditionParameters.ForegroundColor:
					// The two color entries have empty captions and carry only tooltips, while the
					// Colors entry supplies a caption.
					return new VisualParametersMetadataBase(string.Empty, Resources.SimpleConditionTextColorLabelTooltip);

				case SimpleConditionParameters.BackgroundColor:
					return new VisualParametersMetadataBase(string.Empty, Resources.SimpleConditionBackgroundColorLabelTooltip);

				case SimpleConditionParameters.Colors:
					return new VisualParametersMetadataBase(Resources.SimpleConditionColorLabel, Resources.SimpleConditionColorLabelTooltip);

				case SimpleConditionParameters.Header:
				{
					QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
					return formatHeader(group.Operator, group.Parameters);
				}
			}

			// Any parameter value without a case reaches this check with a false condition.
			QUAREVIAUtils.VerifyArgument(false, "Unsupported Parameter: {0}", parameter);
			return null;
		}

		#endregion

		#region ISimpleConditionMetadata Members

		IReadOnlyDualMap<string, ConditionOperator> ISimpleConditionMetadata.ConditionOperatorCaptions
		{
			get
			{
				return ConditionOperatorCaptions;
			}
		}

		string ISimpleConditionMetadata.ConditionOperatorPrefix
		{
			get
			{
				return Resources.SimpleConditionOperatorPrefix;
			}
		}

		#endregion

		/// <summary>
		/// Maps each of the twelve operators to its resource caption. The result is used both as
		/// the visible label and as the key in ConditionOperatorCaptions, so the caption text is
		/// what links a label back to its operator.
		/// </summary>
		private static string formatOperator(ConditionOperator @operator)
		{
			switch (@operator)
			{
				case ConditionOperator.GreaterThan:
					return Resources.SimpleConditionOperatorGreaterThan;

				case ConditionOperator.LessThan:
					return Resources.SimpleConditionOperatorLessThan;

				case ConditionOperator.Between:
					return Resources.SimpleConditionOperatorBetween;

				case ConditionOperator.NotBetween:
					return Resources.SimpleConditionOperatorNotBetween;

				case ConditionOperator.EqualsTo:
					return Resources.SimpleConditionOperatorEquals;

				case ConditionOperator.NotEqualsTo:
					return Resources.SimpleConditionOperatorNotEquals;

				case ConditionOperator.HasValue:
					return Resources.SimpleConditionHasValueOperator;

				case ConditionOperator.HasNoValue:
					return Resources.SimpleConditionHasNoValueOperator;

				case ConditionOperator.IsTrue:
					return Resources.ConditionOperatorIsTrue;

				case ConditionOperator.IsFalse:
					return Resources.ConditionOperatorIsFalse;

				case ConditionOperator.Contains:
					return Resources.SimpleConditionOperatorContains;

				case ConditionOperator.NotContains:
					return Resources.SimpleConditionOperatorNotContains;
			}
			// Reached only for an operator value with no case above.
			QUAREVIAUtils.VerifyArgument(false, "Unsupported value of operator: {0}", @operator);
			return null;
		}

		/// <summary>
		/// Builds the header in two steps: the operator caption and operands go into an inner
		/// pattern, and that text becomes the single argument of the header pattern. For
		/// GreaterThan with operands {"5", ""}, the inner format receives the GreaterThan caption
		/// and "5", and its result fills the header pattern. The second operand is ignored.
		/// </summary>
		private static IVisualParametersMetadata formatHeader(ConditionOperator @operator, IList<string> parameters)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(parameters, "Parameters");
			// At least one operand is required for every operator, even those that print none, so
			// an empty list is rejected before the switch.
			QUAREVIAUtils.VerifyArgument(parameters.Count >= 1, "Unsupported amount of parameters ({0}) for operator: {1}", parameters.Count, @operator);
			switch (@operator)
			{
				case ConditionOperator.GreaterThan:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorPattern, Resources.SimpleConditionOperatorGreaterThan, parameters[0])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.LessThan:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorPattern, Resources.SimpleConditionOperatorLessThan, parameters[0])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				// Between and NotBetween use the two-operand pattern and read parameters[1]. They
				// therefore need a list of two or more entries, as Reset provides.
				case ConditionOperator.Between:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorBetweenPattern, Resources.SimpleConditionOperatorBetween, parameters[0], parameters[1])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.NotBetween:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorBetweenPattern, Resources.SimpleConditionOperatorNotBetween, parameters[0], parameters[1])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.EqualsTo:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorPattern, Resources.SimpleConditionOperatorEquals, parameters[0])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.NotEqualsTo:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorPattern, Resources.SimpleConditionOperatorNotEquals, parameters[0])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				// The four operators from here to IsFalse take no operand. They put their caption
				// straight into the header pattern and skip the inner pattern.
				case ConditionOperator.HasValue:
					return new VisualParametersMetadataBase(
						string.Format(Resources.SimpleConditionOperatorHeaderPattern, Resources.SimpleConditionHasValueOperator),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.HasNoValue:
					return new VisualParametersMetadataBase(
						string.Format(Resources.SimpleConditionOperatorHeaderPattern, Resources.SimpleConditionHasNoValueOperator),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.IsTrue:
					return new VisualParametersMetadataBase(
						string.Format(Resources.SimpleConditionOperatorHeaderPattern, Resources.ConditionOperatorIsTrue),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.IsFalse:
					return new VisualParametersMetadataBase(
						string.Format(Resources.SimpleConditionOperatorHeaderPattern, Resources.ConditionOperatorIsFalse),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.Contains:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorPattern, Resources.SimpleConditionOperatorContains, parameters[0])),
						Resources.SimpleConditionOperatorHeaderTooltip);

				case ConditionOperator.NotContains:
					return new VisualParametersMetadataBase(
						string.Format(
							Resources.SimpleConditionOperatorHeaderPattern,
							string.Format(Resources.SimpleConditionOperatorPattern, Resources.SimpleConditionOperatorNotContains, parameters[0])),
						Resources.SimpleConditionOperatorHeaderTooltip);
			}
			// Reached only for an operator value with no case above.
			QUAREVIAUtils.VerifyArgument(false, "Unsupported value of operator: {0}", @operator);
			return null;
		}

		/// <summary>
		/// Registers all twelve operators that formatOperator handles, each keyed by the caption it
		/// returns.
		/// </summary>
		private static IReadOnlyDualMap<string, ConditionOperator> createConditionOperatorCaptions()
		{
			var result = new DualMap<string, ConditionOperator>();
			addConditionOperatorCaption(result, ConditionOperator.EqualsTo);
			addConditionOperatorCaption(result, ConditionOperator.NotEqualsTo);
			addConditionOperatorCaption(result, ConditionOperator.Between);
			addConditionOperatorCaption(result, ConditionOperator.NotBetween);
			addConditionOperatorCaption(result, ConditionOperator.GreaterThan);
			addConditionOperatorCaption(result, ConditionOperator.LessThan);
			addConditionOperatorCaption(result, ConditionOperator.Contains);
			addConditionOperatorCaption(result, ConditionOperator.NotContains);
			addConditionOperatorCaption(result, ConditionOperator.HasValue);
			addConditionOperatorCaption(result, ConditionOperator.HasNoValue);
			addConditionOperatorCaption(result, ConditionOperator.IsTrue);
			addConditionOperatorCaption(result, ConditionOperator.IsFalse);
			return result;
		}

		/// <summary>
		/// Taking the key from formatOperator keeps the map keys identical to the Operator labels
		/// that GetParameterMetadata returns.
		/// </summary>
		private static void addConditionOperatorCaption(DualMap<string, ConditionOperator> map, ConditionOperator conditionOperator)
		{
			map.Add(formatOperator(conditionOperator), conditionOperator);
		}
	}
}
