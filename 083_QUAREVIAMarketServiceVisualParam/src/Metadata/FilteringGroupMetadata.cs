/*
 * Supplies the defaults and display text for a filter group, with the filter operator as its only
 * choice. IsDefault and Reset both rest on DEFAULT_GROUP_OPERATOR and an empty filter list, so a
 * reset group always reads as default. GetParameterMetadata pairs resource labels with tooltips,
 * and only the GroupOperator entry depends on the group it is given. formatGroupOperator supplies
 * both that label and the keys of the static caption map, which is built once, so the captions
 * shown and the captions in the map use the same text.
 */
using System.Diagnostics;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
   internal sealed class FilteringGroupMetadata
      : VisualParametersGroupMetadataBase<FilteringGroup, FilteringGroupParameters>, IFilteringGroupMetadata
   {
      #region Public methods: IVisualParametersGroupMetadata Members

      public override bool IsDefault(FilteringGroup group)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
         // A group is default only with the Any operator and zero filters; for example, an All
         // group that has no filters is not default.
         return group.GroupOperator == DEFAULT_GROUP_OPERATOR &&
                group.Filters.Count == 0;
      }

      public override void Reset(FilteringGroup group)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
         // These two steps restore exactly the two conditions IsDefault checks.
         group.GroupOperator = DEFAULT_GROUP_OPERATOR;
         group.Filters.Clear();
      }

      public override IVisualParametersMetadata GetParameterMetadata(
         FilteringGroupParameters parameter, FilteringGroup group)
      {
         switch (parameter)
         {
            case FilteringGroupParameters.WatchListName:
               return new VisualParametersMetadataBase(Resources.FilteringGroupWatchListName, string.Empty);
            case FilteringGroupParameters.WatchListNameWatermark:
               return new VisualParametersMetadataBase(Resources.FilteringGroupWatchListNameWatermark,
                  string.Empty);
            case FilteringGroupParameters.GroupOperatorPrefix:
               return new VisualParametersMetadataBase(Resources.FilteringGroupOperatorPrefix, string.Empty);
            case FilteringGroupParameters.GroupOperator:
               // The group may be null here, which gives an empty caption but keeps the tooltip;
               // the other parameters ignore the group.
               return new VisualParametersMetadataBase(group == null
                                                          ? string.Empty
                                                          : formatGroupOperator(group.GroupOperator),
                  Resources.FilteringGroupOperatorTooltip);
            case FilteringGroupParameters.GroupOperatorPostfix:
               return new VisualParametersMetadataBase(Resources.FilteringGroupOperatorPostfix,
                  string.Empty);
            // Parameters not listed get an empty label and tooltip instead of being rejected.
            default:
               return new VisualParametersMetadataBase(string.Empty, string.Empty);
         }
      }

      public override IVisualParametersMetadata PlusButtonMetadata
      {
         get
         {
            // The plus button has a tooltip but no caption text.
            return new VisualParametersMetadataBase(
               string.Empty, Resources.FilteringGroupPlusButtonTooltip);
         }
      }

      #endregion
      #region Public methods: IFilteringGroupMetadata Members

      public IReadOnlyDualMap<string, FilteringGroupOperator> GroupOperatorCaptions
      {
         [DebuggerStepThrough]
         get
         {
            // Every instance returns the same static map.
            return _groupOperatorCaptions;
         }
      }


      #endregion
      #region Constructors

      public FilteringGroupMetadata()
         : base(HELP_ID, string.Empty, string.Empty)
      {
      }

      #endregion
      #region Private methods

      /// <summary>
      /// Only the two listed operators have captions; any other value reaches VerifyArgument with a
      /// false condition.
      /// </summary>
      private static string formatGroupOperator(FilteringGroupOperator groupOperator)
      {
         switch (groupOperator)
         {
            case FilteringGroupOperator.FilterWhenAllFiltersMatch:
               return Resources.FilteringGroupOperatorAll;
            case FilteringGroupOperator.FilterWhenAnyFilterMatch:
               return Resources.FilteringGroupOperatorAny;
         }
         QUAREVIAUtils.VerifyArgument(false, "Unsupported value of operator: {0}", groupOperator);
         return null;
      }

      /// <summary>
      /// Adds Any before All, so the map holds one caption entry for each supported operator.
      /// </summary>
      private static IReadOnlyDualMap<string, FilteringGroupOperator> createGroupOperatorCaptions()
      {
         DualMap<string, FilteringGroupOperator> map = new DualMap<string, FilteringGroupOperator>();
         addGroupOperatorCaption(map, FilteringGroupOperator.FilterWhenAnyFilterMatch);
         addGroupOperatorCaption(map, FilteringGroupOperator.FilterWhenAllFiltersMatch);
         return map;
      }

      private static void addGroupOperatorCaption(
         DualMap<string, FilteringGroupOperator> map, FilteringGroupOperator groupOperator)
      {
         map.Add(formatGroupOperator(groupOperator), groupOperator);
      }
      #endregion
      #region Static fields

      /// <summary>
      /// Built once when the type is initialized, through formatGroupOperator.
      /// </summary>
      private static readonly IReadOnlyDualMap<string, FilteringGroupOperator> _groupOperatorCaptions =
         createGroupOperatorCaptions();

      /// <summary>
      /// Shared by IsDefault and Reset so that the two stay in agreement.
      /// </summary>
      private const FilteringGroupOperator DEFAULT_GROUP_OPERATOR = FilteringGroupOperator.FilterWhenAnyFilterMatch;

      private const int HELP_ID = 167593;

      #endregion
   }
}
