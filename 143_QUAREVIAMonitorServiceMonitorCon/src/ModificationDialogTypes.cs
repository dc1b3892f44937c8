namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    /// Kinds of dialog used to modify monitor content.
    /// </summary>
    internal enum ModificationDialogTypes
    {
        MarkItConditionsDialog,
        MarkItShapePicker,
        ModifyStudyDialog,
        /// <summary>Conditions dialog of a condition cell; MonitorControllerBase opens it.</summary>
        ModifyConditionDialog
    }
}
