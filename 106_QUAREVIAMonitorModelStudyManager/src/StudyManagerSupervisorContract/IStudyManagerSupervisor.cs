using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisorContract
{
    /// <summary>
    /// The monitor's study management: one study manager per chart and symbol, built from the chart's
    /// template and kept in step with template, symbol, session and custom study changes. Serialized
    /// with the view.
    /// </summary>
    public interface IStudyManagerSupervisor : IDisposable, IArchiveSerializable
    {
        /// <summary>Whether changes are still queued for synchronization.</summary>
        bool HasNonProcessedChanges { get; }

        /// <summary>Whether loading changed the supervisor's charts or symbols (a version upgrade).</summary>
        bool ChangedOnVersionUpgrade { get; }

        /// <summary>The count of study managers.</summary>
        int StudyManagersCount { get; }

        /// <summary>The count of study managers still being synchronized.</summary>
        int StudyManagersInProgressCount { get; }

        /// <summary>Merges a study manager handed in from outside (its chart and symbol are added as needed).</summary>
        void MergeStudyManager(IStudyManager studyManager);

        /// <summary>Merges a symbol handed in from outside.</summary>
        void MergeSymbol(SymbolId symbolId);

        /// <summary>Merges a chart handed in from outside.</summary>
        void MergeChart(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed);

        /// <summary>Adds a symbol: a study manager per chart.</summary>
        void AddSymbol(SymbolId symbolId);

        /// <summary>Removes a symbol and its study managers.</summary>
        void RemoveSymbol(SymbolId symbolId);

        /// <summary>Replaces a chart's specification.</summary>
        void ReplaceChartSpecification(ChartId chartId, IChartSpecification newChartSpecification, bool isGlobalRecalculationModeUsed);

        /// <summary>Changes the recalculation mode of the charts that use the global mode.</summary>
        void ChangeRecalculationMode(RecalculationMode recalculationMode);

        /// <summary>Adds a chart: a study manager per symbol; returns the chart's id.</summary>
        ChartId AddChart(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed);

        /// <summary>Removes a chart and its study managers.</summary>
        void RemoveChart(ChartId chartId);

        /// <summary>Adds a study of the given type on the root study; returns its position.</summary>
        StudyPositionInTree AddStudyOnRootStudy(Guid studyTypeId);

        /// <summary>Removes the study at a position.</summary>
        void RemoveStudy(StudyPositionInTree studyPosition);

        /// <summary>Removes the study of the given type; returns the position it had.</summary>
        StudyPositionInTree RemoveStudy(Guid studyTypeId);

        /// <summary>Removes a condition of a study's curve.</summary>
        void RemoveCondition(StudyPositionInTree studyPosition, string curveTag, string conditionName);

        /// <summary>The study manager of a chart and a symbol.</summary>
        IStudyManager GetStudyManager(ChartId chartId, SymbolId symbolId);

        /// <summary>The study manager of a chart and a symbol, as the launched views take it.</summary>
        IStudyManager GetStudyManagerForIcViewsLaunching(ChartId chartId, SymbolId symbolId);

        /// <summary>The specification of a chart.</summary>
        IChartSpecification GetChartSpecification(ChartId chartId);

        /// <summary>Whether a chart uses the global recalculation mode.</summary>
        bool IsGlobalRecalculationModeUsed(ChartId chartId);

        /// <summary>Rebuilds the study managers of a symbol whose specification was replaced.</summary>
        void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered);

        /// <summary>The ids of all charts.</summary>
        IList<ChartId> GetChartIds();

        /// <summary>The template study manager of a chart.</summary>
        IStudyManager GetTemplateManager(ChartId chartId);

        /// <summary>Brings a changed custom study into every study manager.</summary>
        void SynchronizeCustomStudies(Guid studyTypeId);

        /// <summary>Removes a deleted custom study from every study manager.</summary>
        void RemoveCustomStudy(Guid studyTypeId);

        /// <summary>Brings a changed custom condition into every study manager.</summary>
        void SynchronizeCustomConditions(Guid conditionTypeId);

        /// <summary>Removes a deleted custom condition from every study manager.</summary>
        void RemoveCustomCondition(Guid conditionTypeId);

        /// <summary>Brings a changed or deleted symbol-session association into the study managers.</summary>
        void SynchronizeSymbolSessionAssociation(Guid associationId, ISymbolSessionAssociation association, bool isAssociationDeleted);

        /// <summary>Brings a changed or deleted custom session into the study managers.</summary>
        void UpdateSymbolSessionAssociation(Guid sessionTypeId, bool isCustomSessionDeleted);

        /// <summary>Rebuilds the study managers of the given symbols.</summary>
        void UpdateStudyManagers(IEnumerable<SymbolId> updatedSymbols);
    }
}
