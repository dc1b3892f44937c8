// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// factory of its automation objects (IAoObjectsFactory), which hands the components the host's
// application object and its study objects (study managers, studies, bar build specifications, study
// definitions, symbol/session associations). The stand-in has no alerts or study dialogs of its own.

using System;
using System.IO;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's automation objects as the components reach them through the component manager:
    /// the application object is the host's own (<see cref="HostAutomationApplication"/>), its study
    /// definitions are those of Config/Studies.csv (<see cref="HostStudyDefinitions"/>), its study
    /// objects hold what the client sets (<see cref="HostStudyManager"/>, <see cref="HostStudy"/>,
    /// <see cref="HostBarBuildSpec"/>), its symbol/session associations are those of
    /// Config/SymbolSessions.csv, its mark-it shapes are plain (<see cref="HostMarkItShapeDrawer"/>);
    /// the alerts, subscriptions and dialogs are the host's native ones, which the stand-in doesn't have.
    /// </summary>
    public sealed class HostAoObjectsFactory : IAoObjectsFactory
    {
        private const string STUDIES_FILE_NAME = "Studies.csv";
        private const string SYMBOL_SESSIONS_FILE_NAME = "SymbolSessions.csv";

        private readonly ICQGApplication _application;
        private readonly HostStudyDefinitions _studyDefinitions;
        private readonly HostSymbolSessionAssociations _symbolSessionAssociations;

        /// <summary>
        /// Creates the factory of the host's application object, with the study definitions and
        /// symbol/session associations of the host's configuration folder.
        /// </summary>
        public HostAoObjectsFactory(ICQGApplication application, string configDirectory)
        {
            _application = QUAREVIAUtils.EnsureArgumentNotNull(application, "application");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(configDirectory, "configDirectory");
            _studyDefinitions = new HostStudyDefinitions(Path.Combine(configDirectory, STUDIES_FILE_NAME));
            _symbolSessionAssociations = new HostSymbolSessionAssociations(Path.Combine(configDirectory, SYMBOL_SESSIONS_FILE_NAME));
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
            return _symbolSessionAssociations;
        }

        /// <inheritdoc />
        public ICQGStudyManager CreateQuareviaStudyManager()
        {
            return new HostStudyManager(_studyDefinitions);
        }

        /// <inheritdoc />
        public ICQGStudy CreateQuareviaStudy(Guid studyTypeId)
        {
            return new HostStudy(_studyDefinitions.Get(studyTypeId));
        }

        /// <inheritdoc />
        public ICQGBarBuildSpec CreateQuareviaBarBuildSpec()
        {
            return new HostBarBuildSpec();
        }

        /// <inheritdoc />
        public ICQGSubscriptionManager CreateQuareviaSubscriptionManager()
        {
            return new HostSubscriptionManager();
        }

        /// <inheritdoc />
        public ICQGAddStudyDialog CreateQuareviaAddStudyDialog()
        {
            throw notInStandIn("add study dialog");
        }

        /// <inheritdoc />
        public ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog()
        {
            return new HostRemoveStudyDialog();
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
