using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility
{
    /// <summary>
    /// Contains methods for operating conditions of studies
    /// </summary>
    /// <remarks>
    /// None of methods below remove synchronized condition,
    /// if a pattern study contains such condition.
    /// Appended condition will be used as a conventional one.
    /// </remarks>
    public static class ConditionOperators
    {
        /// <summary>
        /// Adds the absent conditions in modifying study
        /// </summary>
        /// <param name="modifyingStudy">The study which will be changed while operation making</param>
        /// <param name="patternStudy">The study which will be used as a pattern while operation making</param>
        public static void AppendAbsentConditions(IStudy modifyingStudy, IStudy patternStudy)
        {
            // Curves are matched by tag, not position. A root pattern study may lack a curve, and
            // that curve is then skipped.
            Log.Debug("[ConditionOperators.AppendAbsentConditions] Appending conditions to {0} study.", modifyingStudy.Name);
            
            // Fails unless both are root studies or they share a TypeId.
            verifyStudiesTypes(modifyingStudy, patternStudy);

            foreach (IStudyCurve curve in modifyingStudy.Curves)
            {
                IStudyCurve originalCurve = getCurveByTag(patternStudy, curve.Tag);
                // A null curve is only possible here for root studies, because getCurveByTag fails
                // otherwise.
                if (originalCurve != null)
                    appendAbsentConditions(curve, originalCurve);
            }
        }

        /// <summary>
        /// Gets conditions which are absent in the previously built studies.
        /// </summary>
        /// <param name="initialManager">Manager holding the previously built studies</param>
        /// <param name="modifiedManager">Manager holding the built studies, which contain some conditions</param>
        /// <returns>Conditions from <paramref name="modifiedManager"/> which are absent in <paramref name="initialManager"/></returns>
        public static IEnumerable<ICondition> GetAbsentConditions(IStudyManager initialManager, IStudyManager modifiedManager)
        {
            var absentConditions = new List<ICondition>();
            foreach (var modifiedStudy in modifiedManager.Studies)
            {  
                // A modified study with no counterpart in the initial manager contributes all of
                // its conditions.
                var studyAbsentConditions = getAbsentConditions(initialManager.GetStudyByTag(modifiedStudy.Tag), modifiedStudy);
                absentConditions.AddRange(studyAbsentConditions);
            }
            return absentConditions;
            
        }

        /// <summary>
        /// Replaces conditions on curves of the modifying study
        /// </summary>
        /// <param name="modifyingStudy">The study which will be changed while operation making</param>
        /// <param name="patternStudy">The study which will be used as a pattern while operation making</param>
        /// <param name="ignoreExistent">If true conditions with the same name as in modifying study will be ignored</param>
        public static void ReplaceConditions(IStudy modifyingStudy, IStudy patternStudy, bool ignoreExistent)
        {
            Log.Debug("[ConditionOperators.ReplaceConditions] Replace conditions of {0} study.", modifyingStudy.Name);

            verifyStudiesTypes(modifyingStudy, patternStudy);

            foreach (IStudyCurve curve in modifyingStudy.Curves)
            {
                IStudyCurve originalCurve = getCurveByTag(patternStudy, curve.Tag);
                // As with appending, a null curve is only possible here for root studies, and that
                // curve is then skipped.
                if (originalCurve != null)
                    replaceConditions(curve, originalCurve, ignoreExistent);
            }
        }

        /// <summary>
        /// Replaces conditions in the third-party study keeping the conditions changed by user
        /// </summary>
        /// <param name="modifyingStudy">The study which will be changed while operation making</param>
        /// <param name="patternStudy">The study which will be used as a pattern while operation making</param>
        /// <param name="etalonStudy">
        /// The study which serves as a criteria of comparison for conditions replacement according to the condition changed by user availability
        /// </param>
        public static void ReplaceConditionsKeepingModified(IStudy modifyingStudy, IStudy patternStudy, IStudy etalonStudy)
        {
            Log.Debug("[ConditionOperators.ReplaceConditionsKeepingModified] Replace modified conditions for {0} study.", modifyingStudy.Name);
            
            // Both checks use the etalon study, so the modifying and pattern studies are never
            // compared with each other directly.
            verifyStudiesTypes(etalonStudy, patternStudy);
            
            verifyStudiesTypes(etalonStudy, modifyingStudy);
        
            // The etalon study's curves drive the loop, so curves that exist only in the modifying
            // study are left unchanged.
            foreach (IStudyCurve etalonCurve in etalonStudy.Curves)
            {
                IStudyCurve modifyingCurve = getCurveByTag(modifyingStudy, etalonCurve.Tag);
                IStudyCurve patternCurve = getCurveByTag(patternStudy, etalonCurve.Tag);
                replaceConditionsKeepingModified(modifyingCurve, patternCurve, etalonCurve);
            }
        }

        /// <summary>
        /// Removes condition from a curve
        /// </summary>
        /// <param name="modifyingStudy">The study which will be changed while operation making</param>
        /// <param name="modifiedCurveTag">Tag of curve from which condition will be removed</param>
        /// <param name="conditionName">Name of condition which will be removed</param>
        public static void RemoveCondition(IStudy modifyingStudy, string modifiedCurveTag, string conditionName)
        {
            Log.Debug("[ConditionOperators.RemoveCondition] Remove condition '{0}' from a curve '{1}'.", conditionName, modifiedCurveTag);
            // Fails if the curve is missing from a non-root study or holds no condition with this
            // name.
            QUAREVIAUtils.Verify(getCurveByTag(modifyingStudy, modifiedCurveTag).RemoveCondition(conditionName), "Curve doesn't contain condition with name {0}.", conditionName);
        }

        /// <summary>
        /// Checks compatibility of conditions from one study to another
        /// </summary>
        /// <param name="firstStudy">Study which will be checked for compatibility with other study</param>
        /// <param name="secondStudy">Study whose conditions will be used as a basis for checking compatibility</param>
        /// <returns>
        /// True if conditions of <paramref name="firstStudy"/> are suitable to use in <paramref name="secondStudy"/> curves, otherwise - false
        /// </returns>
        public static bool AreConditionsCompatible(IStudy firstStudy, IStudy secondStudy)
        {
            Log.Debug("[ConditionOperators.IsConditionsMergePossible] Check condition compatibility of {0} and {1} studies.", firstStudy.Name, secondStudy);

            // Unlike verifyStudiesTypes, root studies are compared by TypeId here too.
            if (firstStudy.TypeId != secondStudy.TypeId)
                return false;

            foreach (IStudyCurve firstCurve in firstStudy.Curves)
            {
                IStudyCurve secondCurve = getCurveByTag(secondStudy, firstCurve.Tag);
                if (!areConditionsCompatible(firstCurve, secondCurve))
                    return false;
            }

            return true;
        }

        private static void appendAbsentConditions(IStudyCurve modifyingCurve, IStudyCurve patternCurve)
        {
            var absentConditions = getAbsentConditions(modifyingCurve, patternCurve);
            // The curve is left unchanged when there is nothing to append.
            if (absentConditions.Count != 0)
            {
                // Existing conditions stay first and keep their order; new ones are added at the
                // end, all unwrapped to the real condition.
                var conditions = getConditions(modifyingCurve.Conditions);
                conditions.AddRange(absentConditions);
                modifyingCurve.ReplaceConditions(conditions);
            }
        }

        private static IEnumerable<ICondition> getAbsentConditions(IStudy initialStudy, IStudy modifiedStudy)
        {
            if(initialStudy != null)
                verifyStudiesTypes(initialStudy, modifiedStudy);
            
            var absentConditions = new List<ICondition>();
            foreach (var modifiedStudyCurve in modifiedStudy.Curves)
            {                
                var initialCurve = initialStudy == null ? null : getCurveByTag(initialStudy, modifiedStudyCurve.Tag);

                var curveAbsentConditions = initialCurve == null 
                    ? getConditions(modifiedStudyCurve.Conditions) //if modified study doesn't have a pair study - all conditions are absent
                    : getAbsentConditions(initialCurve, modifiedStudyCurve); 

                absentConditions.AddRange(curveAbsentConditions);
            }
            return absentConditions;
        }
        
        private static IList<ICondition> getAbsentConditions(IStudyCurve initialCurve, IStudyCurve modifiedCurve)
        {
            IList<ICondition> absentConditions = new List<ICondition>();
            // Returns an empty list when either curve cannot take conditions; initialCurve must
            // not be null here.
            if (!modifiedCurve.CanAddCondition || !initialCurve.CanAddCondition)
                return absentConditions;

            for (int i = 0; i < modifiedCurve.Conditions.Count; i++)
            {
                ICondition condition = modifiedCurve.Conditions[i];
                // Conditions are matched by name, so a condition whose name already exists is not
                // absent, even if its parameters differ.
                ICondition initialConditions = initialCurve.Conditions.Find(condition.Name);
                if (initialConditions == null)
                    absentConditions.Add(getCondition(condition));
            }

            return absentConditions;
        }

        private static void replaceConditions(IStudyCurve modifyingCurve, IStudyCurve patternCurve, bool ignoreExistent)
        {
            // Skipped when either curve cannot take conditions or when both already hold equal
            // conditions in the same order.
            if (!isConditionsProcessingRequired(modifyingCurve, patternCurve))
                return;

            // The result follows the pattern's order and contents; conditions found only on the
            // modifying curve are dropped.
            List<ICondition> conditions = getConditions(patternCurve.Conditions);
            if (ignoreExistent)
                substituteConditionsWithSameType(conditions, modifyingCurve.Conditions);

            modifyingCurve.ReplaceConditions(conditions);
        }

        private static void substituteConditionsWithSameType(IList<ICondition> modifyingConditions, IMarketIndicators<ICondition> substitutingConditions)
        {
            for (int i = 0; i < modifyingConditions.Count; i++)
            {
                // A pattern condition is swapped for the modifying curve's condition of the same
                // name, so that existing condition survives at the pattern's position.
                ICondition substitutingCondition = substitutingConditions.Find(modifyingConditions[i].Name);
                if (substitutingCondition != null)

                    modifyingConditions[i] = getCondition(substitutingCondition);
                
            }
        }

        private static void replaceConditionsKeepingModified(IStudyCurve modifyingCurve, IStudyCurve patternCurve, IStudyCurve etalonCurve)
        {
            // The arguments are swapped compared with replaceConditions, which makes no difference
            // because each check is symmetric.
            if (!isConditionsProcessingRequired(patternCurve, modifyingCurve))
                return;

            // This copies the list so the pattern curve's own collection is not changed while it
            // is rewritten.
            IList<ICondition> patternConditions = new List<ICondition>(patternCurve.Conditions);
            for (int i = 0; i < patternConditions.Count; i++)
            {
                ICondition etalonCondition = etalonCurve.Conditions.Find(patternConditions[i].Name);
                ICondition modifyingCondition = modifyingCurve.Conditions.Find(patternConditions[i].Name);
                // A user change is detected when the modifying condition differs from the etalon.
                // A missing etalon condition also counts as a change, because null never equals a
                // non-null condition.
                if (modifyingCondition != null && !CompareUtility.AreParametersEquals(etalonCondition, modifyingCondition))
                    patternConditions[i] = modifyingCondition;

                // Both kept and pattern conditions are unwrapped to the real condition.
                patternConditions[i] = getCondition(patternConditions[i]);
            }

            modifyingCurve.ReplaceConditions(patternConditions);
        }

        private static bool areConditionsCompatible(IStudyCurve firstCurve, IStudyCurve secondCurve)
        {
            // A curve with no conditions is compatible with anything.
            if (firstCurve.Conditions.Count == 0 || secondCurve.Conditions.Count == 0)
                return true;

            foreach (ICondition condition in firstCurve.Conditions)
            {
                ICondition conditionToCompare = secondCurve.Conditions.Find(condition.Name);
                // Only conditions with the same name are compared; names found on one side only do
                // not break compatibility.
                if (conditionToCompare != null && !CompareUtility.AreParametersEquals(condition, conditionToCompare))
                    return false;
            }

            return true;
        }

        private static IStudyCurve getCurveByTag(IStudy study, string curveTag)
        {
            var curve = study.Curves.GetCurveByTag(curveTag);
            // Non-root studies must always have the curve; only root studies may return null.
            QUAREVIAUtils.Verify(study.IsRootStudy || curve != null,
                "Only root studies can have mismatches between each other in collection of curves.");

            return curve;
        }

        private static void verifyStudiesTypes(IStudy first, IStudy second)
        {
            // Two root studies may differ in type; every other pairing must share a TypeId.
            if (!first.IsRootStudy || !second.IsRootStudy)
                QUAREVIAUtils.Verify(first.TypeId == second.TypeId, "Studies should have the same type.");
        }

        private static bool isConditionsProcessingRequired(IStudyCurve firstCurve, IStudyCurve secondCurve)
        {
            return firstCurve.CanAddCondition && secondCurve.CanAddCondition && !CompareUtility.AreConditionsEquals(firstCurve, secondCurve);
        }

        private static List<ICondition> getConditions(IEnumerable<ICondition> conditions)
        {
            var conditionsResult = new List<ICondition>(conditions);
            for (int i = 0; i < conditionsResult.Count; i++)
                conditionsResult[i] = getCondition(conditionsResult[i]);
            
            return conditionsResult;
        }

        private static ICondition getCondition(ICondition condition)
        {
            // Conditions held back for later synchronization are unwrapped; any other condition is
            // returned unchanged.
            if (condition is IDelayedSynchronizationCondition)
                return ((IDelayedSynchronizationCondition)condition).GetCondition();

            return condition;
        }
    }
}
