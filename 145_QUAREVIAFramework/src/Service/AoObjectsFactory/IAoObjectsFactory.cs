namespace QUAREVIA.Framework.Service.AoObjectsFactory
{
    using System;

    using AutomationLib;

    /// <summary>
    /// Hands out the application's automation objects (AutomationLib): the application itself, its
    /// alert manager, studies, study managers, bar specifications and dialogs.
    /// </summary>
    public interface IAoObjectsFactory
    {
        /// <summary>The application object.</summary>
        ICQGApplication GetQuareviaApplication();

        /// <summary>The alert manager.</summary>
        IQUAREVIAAlertManager GetQuareviaAlertManager();

        /// <summary>The definitions of the studies.</summary>
        ICQGStudyDefinitionManager GetQuareviaStudyDefenitionManager();

        /// <summary>The associations of symbols to custom sessions.</summary>
        ICQGSymbolSessionAssociationManager GetSymbolSessionAssociationManager();

        /// <summary>Creates a study manager.</summary>
        ICQGStudyManager CreateQuareviaStudyManager();

        /// <summary>Creates a study of a study type.</summary>
        ICQGStudy CreateQuareviaStudy(Guid studyTypeId);

        /// <summary>Creates a bar building specification.</summary>
        ICQGBarBuildSpec CreateQuareviaBarBuildSpec();

        /// <summary>Creates a subscription manager of custom objects.</summary>
        ICQGSubscriptionManager CreateQuareviaSubscriptionManager();

        /// <summary>Creates the dialog adding a study.</summary>
        ICQGAddStudyDialog CreateQuareviaAddStudyDialog();

        /// <summary>Creates the dialog removing a study.</summary>
        ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog();

        /// <summary>Creates the dialog modifying a study.</summary>
        IQUAREVIAModifyStudyDialog CreateQuareviaModifyStudyDialog();

        /// <summary>Creates the dialog modifying a chart.</summary>
        IQUAREVIAChartModifyDialog CreateQuareviaChartModifyDialog();

        /// <summary>Creates the dialog of a condition.</summary>
        IQUAREVIAConditionDialog CreateQuareviaConditionDialog();

        /// <summary>Creates the formula dialog.</summary>
        IQUAREVIAFormulaDialog CreateQuareviaFormulaDialog();

        /// <summary>Creates the picker of mark-it shapes.</summary>
        ICQGMarkItShapePicker CreateQuareviaMarkItShapePicker();

        /// <summary>Creates the drawer of mark-it shapes.</summary>
        ICQGMarkItShapeDrawer CreateQuareviaMarkItShapeDrawer();
    }
}
