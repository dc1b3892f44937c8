using System.Collections.Generic;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility
{
    /// <summary>
    /// Contains methods for comparing studies, conditions and their parameters
    /// </summary>
    public static class CompareUtility
    {
        /// <summary>
        /// Compares parameters of two studies
        /// </summary>
        /// <param name="x">First study</param>
        /// <param name="y">Second study</param>
        /// <param name="ignoreInputParameters">Input parameters will be ignored during comparison</param>
        /// <param name="ignoreDisplayParameters">Display parameters will be ignored during comparison</param>
        /// <returns>True if all passed studies are the same or if their parameters are equal</returns>
        public static bool AreParametersEquals(IStudy x, IStudy y, bool ignoreInputParameters, bool ignoreDisplayParameters)
        {
            // Reference equality also covers two null studies, which count as equal here.
            if (x == y)
                return true;

            // Fails on a null study, on a root study paired with a non-root one, and on non-root
            // studies of different types; two root studies pass whatever their TypeId.
            if (!areStudiesTypesEqual(x, y))
                return false;

            // The snapshots are compared by content, so two distinct study objects with matching
            // parameters are equal.
            return x.GetParametersSnapshot().CompareContent(y.GetParametersSnapshot(), ignoreInputParameters, ignoreDisplayParameters);
        }

        /// <summary>
        /// Compares parameters of two studies
        /// </summary>
        /// <param name="x">First study</param>
        /// <param name="y">Second study</param>
        /// <returns>True if all passed studies are the same or if their parameters are equal</returns>
        public static bool AreParametersEquals(IStudy x, IStudy y)
        {
            return AreParametersEquals(x, y, false, false);
        }

        /// <summary>
        /// Compares parameters of two conditions
        /// </summary>
        /// <param name="x">First condition</param>
        /// <param name="y">Second condition</param>
        /// <returns>True if all passed conditions are the same or if theirs parameters are equal</returns>
        public static bool AreParametersEquals(ICondition x, ICondition y)
        {
            // Two null conditions are equal; one null condition never equals a non-null one.
            if (x == y)
                return true;

            if (x == null || y == null || x.TypeId != y.TypeId)
                return false;

            // Conditions match only when parameters, color and shape index all agree.
            if (x.GetParametersSnapshot().CompareContent(y.GetParametersSnapshot()))
            {
                if (x.Color.Equals(y.Color))
                    return x.ShapeIndex == y.ShapeIndex;
            }

            return false;
        }

        /// <summary>
        /// Compares conditions of two studies
        /// </summary>
        /// <param name="x">First study</param>
        /// <param name="y">Second study</param>
        /// <returns>True if all passed studies are the same or if their conditions are equal</returns>
        public static bool AreConditionsEquals(IStudy x, IStudy y)
        {
            if (x == y)
                return true;

            if (!areStudiesTypesEqual(x, y))
                return false;

            // Curves are paired by position rather than by tag, and the loop runs over the first
            // study's curves only, so both studies are expected to have the same curve layout.
            for (int i = 0; i < x.Curves.Count; i++)
            {
                if (!AreConditionsEquals(x.Curves[i], y.Curves[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares conditions of two curves
        /// </summary>
        /// <param name="x">First curve</param>
        /// <param name="y">Second curve</param>
        /// <returns>True if all passed curves are the same or if their conditions are equal</returns>
        public static bool AreConditionsEquals(IStudyCurve x, IStudyCurve y)
        {
            // Reference equality also covers two null curves.
            if (x == y)
                return true;

            if (x == null || y == null)
                return false;

            // Conditions are compared by position, so the same conditions in a different order
            // count as unequal.
            return areConditionsEqual(x.Conditions, y.Conditions);
        }

        /// <summary>
        /// Checks that path which is built with template duplicates that template
        /// <param name="path"> Built path</param>
        /// <param name="templatePath">Path to check duplicates</param>
        /// <return>True if studies in path on templatePath positions are duplicates</return>
        /// </summary>
        public static bool DoesPathContainTemplatePathDuplicate(IList<IStudy> path, IList<IStudy> templatePath)
        {
            //do not need to check whole built path
            if (templatePath.Count > path.Count)
                return false;

            // Only the first templatePath.Count studies of the path are checked; for example, a
            // template of 3 studies checks positions 0, 1 and 2 of a path of 5.
            var leafIndex = templatePath.Count - 1;

            //do not need to check studies equality when leafs are equal
            if (templatePath[leafIndex] == path[leafIndex])
                return false;

            //check duplicates
            for (int i = 0; i < templatePath.Count; i++)
            {
                // Every position must match for the path to count as a duplicate; one mismatch
                // ends the check.
                if(!areStudiesEqual(templatePath[i], path[i], i == leafIndex))
                    return false;
            }

            return true;
        }

        private static bool areStudiesEqual(IStudy firstStudy, IStudy secondStudy, bool isLeaf)
        {
            if (firstStudy == secondStudy)
                return true;

            // At the leaf, visibility and conditions must also match; ancestors only need matching
            // parameters.
            if (isLeaf)
            {
                return firstStudy.IsHidden == secondStudy.IsHidden
                    && AreParametersEquals(firstStudy, secondStudy)
                    && AreConditionsEquals(firstStudy, secondStudy);
            }
            else
                return AreParametersEquals(firstStudy, secondStudy);
        }

        private static bool areConditionsEqual(IMarketIndicators<ICondition> firstConditions, IMarketIndicators<ICondition> secondConditions)
        {
            // Differing counts end the check before the positional comparison, which keeps the
            // index in range for the second list.
            if (firstConditions.Count != secondConditions.Count)
                return false;

            for (int i = 0; i < firstConditions.Count; i++)
            {
                if (!AreParametersEquals(firstConditions[i], secondConditions[i]))
                    return false;
            }
            return true;
        }

        private static bool areStudiesTypesEqual(IStudy firstStudy, IStudy secondStudy)
        {
            if (firstStudy == null || secondStudy == null)
                return false;

            // Root studies are matched regardless of TypeId; a non-root study only matches a
            // non-root study of the same type.
            if (firstStudy.IsRootStudy != secondStudy.IsRootStudy || (!firstStudy.IsRootStudy && firstStudy.TypeId != secondStudy.TypeId))
                return false;

            return true;
        }
    }
}
