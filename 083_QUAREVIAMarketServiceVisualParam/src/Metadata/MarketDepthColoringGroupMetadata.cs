/*
 * Supplies the defaults and display text for market depth coloring: a white start color, an
 * ascending gradient and the global text color, with the foreground color turned off. IsDefault
 * and Reset read the same public static defaults, so Reset leaves a group that IsDefault accepts.
 * The constructor passes the caption and a tooltip built from it to the base, then builds a
 * per-instance map from direction captions to gradient directions. GetParameterMetadata returns
 * labels only for the start color and the gradient direction.
 */
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;
using System.Drawing;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
   internal sealed class MarketDepthColoringGroupMetadata
      : VisualParametersGroupMetadataBase<MarketDepthColoringGroup,
      MarketDepthColoringParameters>, IMarketDepthColoringGroupMetadata
   {
      #region Public methods: IVisualParametersGroupMetadata Members

      public override bool IsDefault(MarketDepthColoringGroup group)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
         // All four conditions must hold; ForeColor is compared even when IsForeColorUsed is
         // false, so a changed but unused text color still counts as non-default.
         return group.StartColor == DefaultStartColor &&
                group.Direction == DefaultGradientDirection &&
                group.ForeColor == DefaultTextColor && !group.IsForeColorUsed;
      }

      public override void Reset(MarketDepthColoringGroup group)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
         group.StartColor = DefaultStartColor;
         group.Direction = DefaultGradientDirection;
         group.ForeColor = DefaultTextColor;
         // Reset also turns off the custom text color and does not only restore its value.
         group.IsForeColorUsed = false;
      }

      public override IVisualParametersMetadata GetParameterMetadata(
         MarketDepthColoringParameters parameter, MarketDepthColoringGroup group)
      {
         switch (parameter)
         {
            case MarketDepthColoringParameters.None:
               // None has no metadata and returns null without a verification failure.
               return null;
            case MarketDepthColoringParameters.StartColor:
               return new VisualParametersMetadataBase(
                  Resources.MarketDepthColoringGroupColorLabel, string.Empty);
            case MarketDepthColoringParameters.GradientDirection:
               return new VisualParametersMetadataBase(
                  Resources.MarketDepthColoringGroupGradientLabel, string.Empty);
            default:
               // Any other parameter value is passed to VerifyArgument with a false condition.
               QUAREVIAUtils.VerifyArgument(false, "Unsupported Parameter: {0}", parameter);
               return null;
         }
      }

      #endregion
      #region Constructors

      public MarketDepthColoringGroupMetadata()
         : base(HELP_ID, Resources.MarketDepthColoringGroupCaption,
         string.Format(Resources.GroupTooltipPattern, Resources.MarketDepthColoringGroupCaption))
      {
         // Unlike the static caption map for filtering operators, this map is created for each
         // instance, and its private setter means only this class assigns it.
         GradientDirections = getGradientDirections();
      }

      #endregion
      #region Public methods: IMarketDepthColoringGroupMetadata Members

      public IReadOnlyDualMap<string, MarketDepthColoringGradientDirection> GradientDirections { get; private set; }

      #endregion
      #region Private methods

      /// <summary>
      /// Maps the ascending and descending captions to their directions, one entry each.
      /// </summary>
      private static IReadOnlyDualMap<string, MarketDepthColoringGradientDirection> getGradientDirections()
      {
         DualMap<string, MarketDepthColoringGradientDirection> map =
            new DualMap<string, MarketDepthColoringGradientDirection>();
         map.Add(Resources.MarketDepthColoringGroupGradientDirectionAsc,
            MarketDepthColoringGradientDirection.Ascending);
         map.Add(Resources.MarketDepthColoringGroupGradientDirectionDes,
            MarketDepthColoringGradientDirection.Descending);
         return map;
      }

      #endregion
      #region Public fields

      public static readonly Color DefaultStartColor = Color.White;
      /// <summary>
      /// The default text color comes from the shared theming colors.
      /// </summary>
      public static readonly Color DefaultTextColor = DefaultColors.TEXT_GLOBAL_COLOR;
      public static readonly MarketDepthColoringGradientDirection DefaultGradientDirection =
         MarketDepthColoringGradientDirection.Ascending;

      #endregion
      #region Private fields

      private const int HELP_ID = 36334;

      #endregion
   }
}
