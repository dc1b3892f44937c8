using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.UI.StudyEngineUtility.Dialogs;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    /// Opens the study engine dialogs of a monitor (add, remove and modify studies, conditions,
    /// charts and bar build specifications) on the study managers of the monitor's supervisor and
    /// applies what the user confirms. DataLayoutChanged tells the analytics controller that the
    /// studies, conditions or charts changed.
    /// </summary>
    internal sealed class IcDialogLauncher
    {
        private readonly IAoObjectsFactory _aoFactory;
        private readonly IStudyManagerSupervisor _studyManagerSupervisor;
        private readonly Model.SymbolSupervisor.SymbolSupervisor _symbolSupervisor;
        private readonly Guid _analogStudyTypeId;

        /// <summary>
        /// Raised after a dialog applied a change.
        /// </summary>
        public event EventHandler<EventArgs> DataLayoutChanged;

        /// <param name="aoFactory">Creates the host dialogs.</param>
        /// <param name="studyManagerSupervisor">The monitor's charts and study managers.</param>
        /// <param name="symbolSupervisor">The monitor's symbols and their bar build specifications.</param>
        /// <param name="analogStudyTypeId">The pseudo-study no study engine hosts; it is never added.</param>
        public IcDialogLauncher(IAoObjectsFactory aoFactory, IStudyManagerSupervisor studyManagerSupervisor,
            Model.SymbolSupervisor.SymbolSupervisor symbolSupervisor, Guid analogStudyTypeId)
        {
            _aoFactory = QUAREVIAUtils.EnsureArgumentNotNull(aoFactory, "aoFactory");
            _studyManagerSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(studyManagerSupervisor, "studyManagerSupervisor");
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            _analogStudyTypeId = analogStudyTypeId;
        }

        /// <summary>
        /// Lets the user pick a study and adds it on the root study of every chart. The dialog works on
        /// a copy of the first chart's template, so only the supervisor adds the study.
        /// </summary>
        public void LaunchAddStudyDialog()
        {
            IStudyManager templateManager = getFirstTemplateManager();
            if (templateManager == null)
            {
                Log.Warn("[IcDialogLauncher.LaunchAddStudyDialog] There is no chart to add a study to.");
                return;
            }

            IStudyManager scratchManager = templateManager.Clone();
            new AddStudyDialog(_aoFactory).Show(scratchManager, null, null, (studyManager, addedStudy) =>
            {
                if (addedStudy == null || addedStudy.TypeId == _analogStudyTypeId)
                {
                    return;
                }

                StudyPositionInTree position = _studyManagerSupervisor.AddStudyOnRootStudy(addedStudy.TypeId);
                if (position != null)
                {
                    onDataLayoutChanged();
                }
            });
        }

        /// <summary>
        /// Lets the user add a study on the curve <paramref name="curveTag"/> of the study at
        /// <paramref name="studyPosition"/>, in the template that holds it.
        /// </summary>
        public void LaunchAddStudyOnStudyDialog(StudyPositionInTree studyPosition, string curveTag)
        {
            IStudyManager templateManager;
            IStudy underlyingStudy = findTemplateStudy(studyPosition, out templateManager);
            if (underlyingStudy == null)
            {
                Log.Warn("[IcDialogLauncher.LaunchAddStudyOnStudyDialog] No template holds the study {0}.", studyPosition);
                return;
            }

            IStudyCurve curve = underlyingStudy.Curves.GetCurveByTag(curveTag);
            new AddStudyDialog(_aoFactory).Show(templateManager, underlyingStudy, curve == null ? null : curve.Name,
                (studyManager, addedStudy) => onDataLayoutChanged());
        }

        /// <summary>
        /// Lets the user pick studies to remove and removes them from every chart. The dialog works
        /// on a copy of the first chart's template; the study types it removed there are removed
        /// through the supervisor.
        /// </summary>
        public void LaunchRemoveStudyGlobalDialog()
        {
            IStudyManager templateManager = getFirstTemplateManager();
            if (templateManager == null)
            {
                Log.Warn("[IcDialogLauncher.LaunchRemoveStudyGlobalDialog] There is no chart to remove a study from.");
                return;
            }

            IStudyManager scratchManager = templateManager.Clone();
            var typesBefore = new HashSet<Guid>(scratchManager.Studies.Select(study => study.TypeId));
            new RemoveStudyDialog(_aoFactory).Show(scratchManager, studyManager =>
            {
                var typesAfter = new HashSet<Guid>(studyManager.Studies.Select(study => study.TypeId));
                bool isRemoved = false;
                foreach (Guid studyTypeId in typesBefore.Where(typeId => !typesAfter.Contains(typeId)))
                {
                    _studyManagerSupervisor.RemoveStudy(studyTypeId);
                    isRemoved = true;
                }

                if (isRemoved)
                {
                    onDataLayoutChanged();
                }
            });
        }

        /// <summary>
        /// Opens the dialog of <paramref name="dialogType"/> for the indicator on the study manager of
        /// the chart and symbol (the chart's template when no symbol is given, the first chart's
        /// template when no chart is given either). An empty indicator stands for the root study.
        /// </summary>
        public void LaunchModificationDialog(ModificationDialogTypes dialogType, SymbolId symbolId, ChartId chartId,
            IndicatorData indicatorData)
        {
            IStudyManager studyManager = getStudyManager(chartId, symbolId);
            if (studyManager == null)
            {
                Log.Warn("[IcDialogLauncher.LaunchModificationDialog] There is no study manager for chart {0}, symbol {1}.",
                    chartId, symbolId);
                return;
            }

            IStudy study = indicatorData.IsEmpty
                ? studyManager.RootStudy
                : studyManager.GetStudyByTag(indicatorData.StudyPositionInTree) ?? indicatorData.Study;
            IStudyCurve curve = indicatorData.IsEmpty ? study.Curves.FirstOrDefault() : indicatorData.Curve;

            switch (dialogType)
            {
                case ModificationDialogTypes.ModifyStudyDialog:
                    new ModifyStudyDialog(_aoFactory).Show(studyManager, study, onStudyManagerModified, chartId);
                    break;
                case ModificationDialogTypes.MarkItConditionsDialog:
                case ModificationDialogTypes.ModifyConditionDialog:
                    new ModifyConditionsDialog(_aoFactory).Show(studyManager, study, curve, onStudyManagerModified, chartId);
                    break;
                case ModificationDialogTypes.MarkItShapePicker:
                    new MarkItShapePicker(_aoFactory).Show(studyManager, curve, indicatorData.Condition, onStudyManagerModified, chartId);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Unknown modification dialog type: " + dialogType);
                    break;
            }
        }

        /// <summary>
        /// Gives the indicator's condition or output <paramref name="color"/>.
        /// </summary>
        public void SetColorForIndicator(SymbolId symbolId, ChartId chartId, IndicatorData indicatorData, Color color)
        {
            if (indicatorData.IsCondition)
            {
                indicatorData.Curve.SetConditionColor(indicatorData.Condition.Name, color);
            }
            else
            {
                indicatorData.Curve.SetOutputColor(indicatorData.Output.Name, color);
            }

            onDataLayoutChanged();
        }

        /// <summary>
        /// Lets the user set up a new chart, starting from a copy of the first chart's specification,
        /// and adds it.
        /// </summary>
        public void LaunchAddChartDialog(string symbol, bool showSettingsOnLaunch)
        {
            ChartId templateChartId = _studyManagerSupervisor.GetChartIds().FirstOrDefault();
            if (templateChartId == null)
            {
                Log.Warn("[IcDialogLauncher.LaunchAddChartDialog] There is no chart specification to start from.");
                return;
            }

            IChartSpecification chartSpecification = _studyManagerSupervisor.GetChartSpecification(templateChartId).Clone();
            new ModifyChartDialog(_aoFactory).Show(chartSpecification,
                _studyManagerSupervisor.IsGlobalRecalculationModeUsed(templateChartId), symbol,
                /* showForModify: */ false, showSettingsOnLaunch,
                (ModifyChartDelegate<object>)((newChartSpecification, context, isGlobalRecalculationModeUsed) =>
                {
                    _studyManagerSupervisor.AddChart(newChartSpecification, isGlobalRecalculationModeUsed);
                    onDataLayoutChanged();
                }), null);
        }

        /// <summary>
        /// Lets the user change the chart's specification and replaces it.
        /// </summary>
        public void LaunchModifyChartDialog(ChartId chartId, string symbol, bool showSettingsOnLaunch)
        {
            IChartSpecification chartSpecification = _studyManagerSupervisor.GetChartSpecification(chartId).Clone();
            new ModifyChartDialog(_aoFactory).Show(chartSpecification,
                _studyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId), symbol,
                /* showForModify: */ true, showSettingsOnLaunch,
                (newChartSpecification, modifiedChartId, isGlobalRecalculationModeUsed) =>
                {
                    _studyManagerSupervisor.ReplaceChartSpecification(modifiedChartId, newChartSpecification,
                        isGlobalRecalculationModeUsed);
                    onDataLayoutChanged();
                }, chartId);
        }

        /// <summary>
        /// Lets the user change the symbol's bar build specification and recalculates the symbol's
        /// studies with it.
        /// </summary>
        public void LaunchModifySymbolBarBuildSpecificationDialog(SymbolId symbolId)
        {
            IBarBuildSpecification barBuildSpecification = _symbolSupervisor.GetSymbolBarBuildSpecification(symbolId);
            string symbol = _symbolSupervisor.GetSymbolSpecification(symbolId).ProposedSymbol;
            new ModifyChartDialog(_aoFactory).Show(barBuildSpecification, symbol,
                (newBarBuildSpecification, modifiedSymbolId) =>
                {
                    if (_symbolSupervisor.ReplaceBarBuildSpecification(modifiedSymbolId, newBarBuildSpecification))
                    {
                        _studyManagerSupervisor.UpdateStudyManagers(new[] { modifiedSymbolId });
                        onDataLayoutChanged();
                    }
                }, symbolId);
        }

        /// <summary>
        /// Opens the formula editor on the study or condition type.
        /// </summary>
        public void LaunchFormulaEditorDialog(Guid studyTypeId)
        {
            _aoFactory.CreateQuareviaFormulaDialog().Show(studyTypeId.ToString("B").ToUpperInvariant());
        }

        /// <summary>
        /// When the study just added at <paramref name="studyPosition"/> repeats a study already in
        /// its template, lets the user change its parameters so the two differ.
        /// </summary>
        public void ModifyStudyIfDuplicated(StudyPositionInTree studyPosition)
        {
            IStudyManager templateManager;
            IStudy study = findTemplateStudy(studyPosition, out templateManager);
            if (study == null || !StudyEngineUtility.HasDuplicates(templateManager, studyPosition))
            {
                return;
            }

            new ModifyStudyDialog(_aoFactory).Show(templateManager, study, onStudyManagerModified, studyPosition);
        }

        private IStudyManager getFirstTemplateManager()
        {
            ChartId chartId = _studyManagerSupervisor.GetChartIds().FirstOrDefault();
            return chartId == null ? null : _studyManagerSupervisor.GetTemplateManager(chartId);
        }

        private IStudyManager getStudyManager(ChartId chartId, SymbolId symbolId)
        {
            if (chartId == null)
            {
                return getFirstTemplateManager();
            }

            return symbolId == null
                ? _studyManagerSupervisor.GetTemplateManager(chartId)
                : _studyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
        }

        private IStudy findTemplateStudy(StudyPositionInTree studyPosition, out IStudyManager templateManager)
        {
            foreach (ChartId chartId in _studyManagerSupervisor.GetChartIds())
            {
                IStudyManager studyManager = _studyManagerSupervisor.GetTemplateManager(chartId);
                IStudy study = studyManager.GetStudyByTag(studyPosition);
                if (study != null)
                {
                    templateManager = studyManager;
                    return study;
                }
            }

            templateManager = null;
            return null;
        }

        private void onStudyManagerModified<T>(IStudyManager studyManager, T modificationContext)
        {
            onDataLayoutChanged();
        }

        private void onDataLayoutChanged()
        {
            DataLayoutChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
