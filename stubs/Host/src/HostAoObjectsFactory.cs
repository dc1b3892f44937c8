// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// factory of its automation objects (IAoObjectsFactory), which hands the components the host's
// application object. The stand-in has no studies, alerts or study dialogs of its own.

using System;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's automation objects as the components reach them through the component manager:
    /// the application object is the host's own (<see cref="HostAutomationApplication"/>), its study
    /// definitions are none (<see cref="HostStudyDefinitions"/>), its mark-it shapes are plain
    /// (<see cref="HostMarkItShapeDrawer"/>); the study engine's other objects and dialogs are the
    /// host's native ones, which the stand-in doesn't have.
    /// </summary>
    public sealed class HostAoObjectsFactory : IAoObjectsFactory
    {
        private readonly ICQGApplication _application;
        private readonly HostStudyDefinitions _studyDefinitions = new HostStudyDefinitions();

        /// <summary>
        /// Creates the factory of the host's application object.
        /// </summary>
        public HostAoObjectsFactory(ICQGApplication application)
        {
            _application = QUAREVIAUtils.EnsureArgumentNotNull(application, "application");
        }

        /// <inheritdoc />
        public ICQGApplication GetQuareviaApplication()
        {
            return _application;
        }

        /// <inheritdoc />
        public IQUAREVIAAlertManager GetQuareviaAlertManager()
        {
            throw notInStandIn("alert manager");
        }

        /// <inheritdoc />
        public ICQGStudyDefinitionManager GetQuareviaStudyDefenitionManager()
        {
            return _studyDefinitions;
        }

        /// <inheritdoc />
        public ICQGSymbolSessionAssociationManager GetSymbolSessionAssociationManager()
        {
            throw notInStandIn("symbol session associations");
        }

        /// <inheritdoc />
        public ICQGStudyManager CreateQuareviaStudyManager()
        {
            throw notInStandIn("study manager");
        }

        /// <inheritdoc />
        public ICQGStudy CreateQuareviaStudy(Guid studyTypeId)
        {
            throw notInStandIn("study " + studyTypeId);
        }

        /// <inheritdoc />
        public ICQGBarBuildSpec CreateQuareviaBarBuildSpec()
        {
            throw notInStandIn("bar building specification");
        }

        /// <inheritdoc />
        public ICQGSubscriptionManager CreateQuareviaSubscriptionManager()
        {
            throw notInStandIn("subscription manager");
        }

        /// <inheritdoc />
        public ICQGAddStudyDialog CreateQuareviaAddStudyDialog()
        {
            throw notInStandIn("add study dialog");
        }

        /// <inheritdoc />
        public ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog()
        {
            throw notInStandIn("remove study dialog");
        }

        /// <inheritdoc />
        public IQUAREVIAModifyStudyDialog CreateQuareviaModifyStudyDialog()
        {
            throw notInStandIn("modify study dialog");
        }

        /// <inheritdoc />
        public IQUAREVIAChartModifyDialog CreateQuareviaChartModifyDialog()
        {
            throw notInStandIn("chart modify dialog");
        }

        /// <inheritdoc />
        public IQUAREVIAConditionDialog CreateQuareviaConditionDialog()
        {
            throw notInStandIn("condition dialog");
        }

        /// <inheritdoc />
        public IQUAREVIAFormulaDialog CreateQuareviaFormulaDialog()
        {
            throw notInStandIn("formula dialog");
        }

        /// <inheritdoc />
        public ICQGMarkItShapePicker CreateQuareviaMarkItShapePicker()
        {
            throw notInStandIn("mark-it shape picker");
        }

        /// <inheritdoc />
        public ICQGMarkItShapeDrawer CreateQuareviaMarkItShapeDrawer()
        {
            return new HostMarkItShapeDrawer();
        }

        private static NotSupportedException notInStandIn(string what)
        {
            return new NotSupportedException(string.Format("The host stand-in has no {0}.", what));
        }
    }
}
