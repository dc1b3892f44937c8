/*
 * Pairs one study curve with either an output or a condition from it, and answers the visibility
 * and naming questions asked about that entry. The constructor requires the study manager, study
 * and curve plus at least one of condition and output, and derives a StudyIndicatorKey from the
 * study's tree position, the curve tag and the entry's name. A condition takes precedence over an
 * output when both are given. The default value has a null StudyManager, which the properties
 * check before touching other fields.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    ///     Represents data for the curve study output.  
    /// </summary>
    [DebuggerStepThrough]
    internal struct IndicatorData : IEquatable<IndicatorData>
    {
        /// <summary>
        /// Default struct value with every reference null, so IsEmpty is true for it.
        /// </summary>
        public static IndicatorData Empty;

        public readonly IStudyManager StudyManager;
        public readonly IStudy Study;
        public readonly IStudyCurve Curve;
        public readonly IStudyOutput Output;
        public readonly ICondition Condition;


        public readonly StudyIndicatorKey IndicatorKey;

        public IndicatorData(
            IStudyManager studyManager,
            IStudy study,
            IStudyCurve curve,
            ICondition condition,
            IStudyOutput output)
        {
            StudyManager = studyManager.EnsureArgumentNotNull(nameof(studyManager));
            Study = study.EnsureArgumentNotNull(nameof(study));
            Curve = curve.EnsureArgumentNotNull(nameof(curve));

            QUAREVIAUtils.Verify((condition != null) || (output != null), "Either Condition or StudyOutput should be not null.");
            Condition = condition;
            Output = output;
            // When both condition and output are set, the key uses the condition's name, matching
            // what IndicatorName returns.
            string currentKeyIndicatorName = (Condition == null) ? Output.Name : Condition.Name;
            // Study.Tag must hold a StudyPositionInTree or null, otherwise this cast throws.
            IndicatorKey = new StudyIndicatorKey((StudyPositionInTree)Study.Tag, Curve.Tag, currentKeyIndicatorName);
        }

        public StudyPositionInTree StudyPositionInTree => (Study == null) ? null : (StudyPositionInTree)Study.Tag;

        public bool IsEmpty => (StudyManager == null);

        public string IndicatorName
        {
            get
            {
                return IsEmpty
                    ? null
                    : IsCondition ? Condition.Name : Output.Name;
            }
        }

        public string IndicatorTitle
        {
            get 
            {
                return IsEmpty
                    ? null
                    : IsCondition ? Condition.Title : Output.Title;
            }
        }

        public bool IsCondition => Condition != null;

        public bool IsVisible
        {
            get
            {
                if (IsEmpty)
                    return false;

                if ((!IsCondition) && (!Output.IsVisible))
                    return false;

                // Conditions skip the output check above; any entry counts as hidden when its
                // study is hidden or its curve is switched off or hidden.
                return (!Study.IsHidden) && (!Curve.IsSwitchedOff) && (!Curve.IsHidden);
            }
        }

        public bool IsFirstVisibleOutput
        {
            get
            {
                if (IsEmpty || IsCondition)
                    return false;

                // Only the first visible output in the curve's order counts, compared by
                // reference: with outputs A hidden and B, C visible, B gives true and C false.
                foreach (IStudyOutput firstVisibleOutput in Curve.StudyOutputs)
                {
                    if (firstVisibleOutput.IsVisible)
                        return firstVisibleOutput == Output;
                }

                return false;
            }
        }

        public bool IsChildStudyOutput
        {
            get
            {
                if (IsEmpty || IsCondition)
                    return false;

                if (Study.IsRootStudy)
                    return false;

                // True only two or more levels below the root; a study whose underlying study is
                // itself the root gives false.
                return (!Study.UnderlyingStudy.IsRootStudy);
            }
        }

        #region Overrides of Object, IEquatable implementation

        /// <summary>
        /// IndicatorKey is left out since it is derived from these fields; GetHashCode combines the
        /// same five references in the same order, so equal values hash alike.
        /// </summary>
        public bool Equals(IndicatorData other)
        {
            return
                Equals(StudyManager, other.StudyManager) &&
                Equals(Study, other.Study) &&
                Equals(Curve, other.Curve) &&
                Equals(Output, other.Output) &&
                Equals(Condition, other.Condition);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is IndicatorData && Equals((IndicatorData)obj);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(
                HashCodeUtility.hash(
                    HashCodeUtility.hash(
                        HashCodeUtility.hash(
                            HashCodeUtility.hash(
                                HashCodeUtility.SEED,
                                StudyManager),
                            Study),
                        Curve),
                    Output),
                    Condition);
        }
        #endregion
    }
}
