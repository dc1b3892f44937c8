/*
 * Lets an item report completeness and newness to the collection editor.
 */
namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
    public interface IEditableCollectionItemValidator
    {
        bool IsValid { get; }

        bool IsNew { get; set; }
    }
}
