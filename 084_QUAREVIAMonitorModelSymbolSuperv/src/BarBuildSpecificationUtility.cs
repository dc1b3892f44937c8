using System;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.SymbolSupervisor
{
    /// <summary>
    /// Class responsible for updating given bar build specification.
    /// </summary>
    public static class BarBuildSpecificationUtility
    {
        /// <summary>
        /// Updates given bar build specification with new given values.
        /// </summary>
        /// <param name="defaultBarBuildSpecification">Default bar build specification.</param>
        /// <param name="barBuildSpecification">Bar build specification to update.</param>
        /// <param name="association">Current association.</param>
        public static void UpdateSymbolBarBuildSpecification(
            IBarBuildSpecification defaultBarBuildSpecification, 
            IBarBuildSpecification barBuildSpecification,
            ISymbolSessionAssociation association)
        {
            // Symbol settings are copied from the default before the association is applied, so
            // the association's symbol session wins over whatever the default carries.
            barBuildSpecification.UpdateSymbolSettingsFrom(
                barBuildSpecification: defaultBarBuildSpecification);

            // A null association leaves the specification with the default symbol settings only.
            if (association != null)
            {
                barBuildSpecification.SetDefaultSymbolSession(association.Symbol);
            }
        }

        /// <summary>
        /// Updates a session in a given bar build specification.
        /// </summary>
        /// <param name="barBuildSpecification">Bar build specification to update.</param>
        /// <param name="association">Current symbol session association.</param>
        public static void UpdateSymbolBarBuildSpecificationSession(
            IBarBuildSpecification barBuildSpecification,
            ISymbolSessionAssociation association)
        {
            // Only an association that applies to all bar build specifications of its symbol
            // changes the session name; a null association or one not for all leaves the
            // specification untouched.
            if (association != null && association.IsForAll)
            {
                barBuildSpecification.SetSessionName(association.SessionName);
            }
        }

        /// <summary>
        /// Updates session if needed.
        /// </summary>
        /// <param name="barBuildSpecification">Bar build specification to check.</param>
        /// <param name="sessionTypeId">Id of session.</param>
        /// <param name="isCustomSessionDeleted">True if session deleted.</param>
        /// <returns>True if updated.</returns>
        public static bool UpdateSession(
            this IBarBuildSpecification barBuildSpecification,
            Guid sessionTypeId,
            bool isCustomSessionDeleted)
        {
            // Only specifications whose session group uses the given session type are touched; the
            // return value tells the caller which symbols need a rebuild.
            if (barBuildSpecification.SessionGroup.GroupTypeId == sessionTypeId)
            {
                if (isCustomSessionDeleted)
                {
                    // A deleted custom session cannot stay referenced, so the specification falls
                    // back through its reset rather than a parameter refresh.
                    barBuildSpecification.ResetCustomSession();
                }
                else
                {
                    barBuildSpecification.RefreshParameters();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates given chart specification and bar build specification with new given bar build specification.
        /// </summary>
        /// <param name="barBuildSpecification">Bar build specification to update.</param>
        /// <param name="chartSpecification">Chart specification to update.</param>
        /// <param name="defaultBarBuildSpecification">Default bar build specification.</param>
        public static void CleanChartSpecification(
            IBarBuildSpecification barBuildSpecification,
            IChartSpecification chartSpecification,
            IBarBuildSpecification defaultBarBuildSpecification)
        {
            // Symbol settings are reset first so the chart specification is updated from the
            // already cleaned bar build specification.
            barBuildSpecification.UpdateSymbolSettingsFrom(barBuildSpecification: defaultBarBuildSpecification);
            chartSpecification.UpdateFrom(barBuildSpecification);
        }

        /// <summary>
        /// Updates only chart parts of a symbol's bar build specification.
        /// </summary>
        /// <param name="barBuildSpecification">Bar build specification to update.</param>
        /// <param name="defaultBarBuildSpecification">Default bar build specification.</param>
        public static void CleanBarBuildSpecification(
            this IBarBuildSpecification barBuildSpecification,
            IBarBuildSpecification defaultBarBuildSpecification)
        {
            // Only chart settings are copied here; symbol settings such as the session stay as
            // they were.
            barBuildSpecification.UpdateChartSettingsFrom(barBuildSpecification: defaultBarBuildSpecification);
        }
    }
}
