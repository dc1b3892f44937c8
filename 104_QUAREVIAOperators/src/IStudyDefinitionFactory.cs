/*
 * Produces a StudyDefinition describing a study's inputs, outputs, parameters and curves.
 */
namespace QUAREVIA.Operators
{
    public interface IStudyDefinitionFactory
    {
        StudyDefinition Create();
    }
}
