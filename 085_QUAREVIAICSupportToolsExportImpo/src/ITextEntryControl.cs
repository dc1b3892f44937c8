/*
 * Contract for a control that holds entered text and can verify it.
 */
namespace QUAREVIA.ICSupportTools.ExportImport
{
    internal interface ITextEntryControl
    {
        string EnteredText { get; set; }

        bool Verify();
    }
}
