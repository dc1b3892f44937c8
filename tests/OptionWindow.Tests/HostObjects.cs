/*
 * Supplies the host's object factory interface to the option window components under test,
 * building a new application object whenever one is asked for. Every other factory member throws
 * NotSupportedException, so a component that reaches for alert managers, study objects, bar specs,
 * subscription managers, dialogs or shape tools fails right at that call.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace OptionWindow.Tests
{
    /// <summary>The host's object factory (the host hands it to the components): its application object only.</summary>
    internal sealed class HostObjects : IAoObjectsFactory
    {
        /// <summary>
        /// A new application object is built on each call, so two callers never receive the same
        /// instance.
        /// </summary>
        public ICQGApplication GetQuareviaApplication() { return new QUAREVIAApplicationClass(); }
        /// <summary>
        /// This and each member below throw instead of returning null, so any unplanned use
        /// surfaces as an exception at the calling line rather than as a later null dereference.
        /// </summary>
        public IQUAREVIAAlertManager GetQuareviaAlertManager() { throw new NotSupportedException(); }
        public ICQGStudyDefinitionManager GetQuareviaStudyDefenitionManager() { throw new NotSupportedException(); }
        public ICQGSymbolSessionAssociationManager GetSymbolSessionAssociationManager() { throw new NotSupportedException(); }
        public ICQGStudyManager CreateQuareviaStudyManager() { throw new NotSupportedException(); }
        public ICQGStudy CreateQuareviaStudy(Guid studyTypeId) { throw new NotSupportedException(); }
        public ICQGBarBuildSpec CreateQuareviaBarBuildSpec() { throw new NotSupportedException(); }
        public ICQGSubscriptionManager CreateQuareviaSubscriptionManager() { throw new NotSupportedException(); }
        public ICQGAddStudyDialog CreateQuareviaAddStudyDialog() { throw new NotSupportedException(); }
        public ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog() { throw new NotSupportedException(); }
        public IQUAREVIAModifyStudyDialog CreateQuareviaModifyStudyDialog() { throw new NotSupportedException(); }
        public IQUAREVIAChartModifyDialog CreateQuareviaChartModifyDialog() { throw new NotSupportedException(); }
        public IQUAREVIAConditionDialog CreateQuareviaConditionDialog() { throw new NotSupportedException(); }
        public IQUAREVIAFormulaDialog CreateQuareviaFormulaDialog() { throw new NotSupportedException(); }
        public ICQGMarkItShapePicker CreateQuareviaMarkItShapePicker() { throw new NotSupportedException(); }
        public ICQGMarkItShapeDrawer CreateQuareviaMarkItShapeDrawer() { throw new NotSupportedException(); }
    }
}
