using QUAREVIA.Framework.Core.Utility;
using System.Text;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    ///     Helper class to create captions for the study outputs and conditions.
    /// </summary>
    internal static class IndicatorCaptionBuilder
    {
        /// <summary>
        /// Output name, study info, then the dependency chain. For example "Avg", "SMA" and " on
        /// RSI" give "Avg:SMA on RSI".
        /// </summary>
        private const string STUDY_OUTPUT_FORMAT = "{0}:{1}{2}";
        private const string BASE_STUDY_DEPENDENCY_FORMAT = " on {0}";

        /// <summary>
        ///     Creates caption for the specified condition from the data source.
        /// </summary>
        /// <param name="conditionData">Source of the data for the condition.</param>
        /// <param name="indicatorCustomName">Custom name for indicator.</param>
        /// <returns>Newly created caption.</returns>
        public static string CreateConditionCaption(IndicatorData conditionData, bool includeParameters, string indicatorCustomName = null)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(conditionData, nameof(conditionData));

            // For data holding only an output, Condition is null and the overload's argument check
            // fails.
            return CreateConditionCaption(conditionData.Condition, includeParameters, indicatorCustomName);
        }

        /// <summary>
        ///     Creates caption for the specified condition from the data source.
        /// </summary>
        /// <param name="condition">The data provider for the condition. </param>
        /// <param name="includeParameters">True if the caption should include condition inputs. </param>
        /// <param name="indicatorCustomName">Custom name for indicator.</param>
        /// <returns>Newly created output caption. </returns>
        public static string CreateConditionCaption(ICondition condition, bool includeParameters, string indicatorCustomName = null)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(condition, nameof(condition));

            // A non-empty custom name overrides both the name and the title.
            if (string.IsNullOrEmpty(indicatorCustomName))
            {
                if (!includeParameters)
                {
                    return condition.Name;
                }

                return condition.Title;
            }

            return indicatorCustomName;
        }

        /// <summary>
        ///     Creates caption for the specified output from the data source.
        /// </summary>
        /// <param name="indicatorData">Source of the data for the output.</param>
        /// <param name="indicatorCustomName">Custom name for indicator.</param>
        /// <returns>Newly created caption.</returns>
        public static string CreateOutputCaption(IndicatorData indicatorData, bool isShortCaption, bool includeParameters, string indicatorCustomName = null)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(indicatorData, "IndicatorData");
            IStudy study = indicatorData.Study;
            QUAREVIAUtils.Verify(study != null, "Provided indicator data does not contain study.");

            // The custom name short-circuits the walk over underlying studies.
            if (!string.IsNullOrEmpty(indicatorCustomName))
            {
                return indicatorCustomName;
            }

            IStudy underlyingStudy = indicatorData.Study.UnderlyingStudy;

            var baseStudyDependency = new StringBuilder();
            // Walks down the underlying chain. Root studies add no text. Hidden studies are named
            // and the walk continues past them. It stops after the first visible one, so "S on
            // A(hidden) on B on C" yields " on A on B".
            for (; underlyingStudy != null; underlyingStudy = underlyingStudy.UnderlyingStudy)
            {
                if (!underlyingStudy.IsRootStudy)
                {
                    baseStudyDependency.Append(string.Format(BASE_STUDY_DEPENDENCY_FORMAT, getStudyInfo(underlyingStudy, isShortCaption)));
                }

                if (!underlyingStudy.IsHidden)
                {
                    break;
                }
            }

            // Output must be non-null here. Data holding only a condition would throw
            // NullReferenceException.
            string outputName = includeParameters ? indicatorData.Output.Title : indicatorData.Output.Name;

            return string.Format(STUDY_OUTPUT_FORMAT, outputName, getStudyInfo(study, isShortCaption), baseStudyDependency);
        }

        /// <summary>
        ///     Gets conditions to be shown with the curve defined by the specified data source.
        /// </summary>
        /// <returns>Conditions to be shown or empty array if there isn't any conditions to be shown.</returns>
        public static string[] GetCurveConditionTitles(IndicatorData indicatorData, bool includeParameters)
        {
            var formattedConditions = new System.Collections.Generic.List<string>();
            // Only the first visible output carries the curve's conditions. Every other output,
            // and any condition, gets an empty array.
            if (indicatorData.IsFirstVisibleOutput)
            {
                foreach (ICondition condition in indicatorData.Curve.Conditions)
                {
                    formattedConditions.Add(CreateConditionCaption(condition, includeParameters, null));
                }
            }

            return formattedConditions.ToArray();
        }

        private static string getStudyInfo(IStudy study, bool isShortCaption)
        {
            return isShortCaption ? study.Abbreviation : study.Name;
        }
    }
}
