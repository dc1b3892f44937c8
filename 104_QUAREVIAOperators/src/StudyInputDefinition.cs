/*
 * Study inputs. Add starts Output as "?", and StudyParameterDefinitions.AddInput replaces it with
 * the name of the input choice parameter it creates.
 */
using System.Collections.Generic;

namespace QUAREVIA.Operators
{
    public sealed class StudyInputDefinition
    {
        public string Name;
        public string Output;
    }

    public sealed class StudyInputDefinitions: List<StudyInputDefinition>
    {
        public StudyInputDefinition Add(string name)
        {
            var input = new StudyInputDefinition
            {
                Name    = name,
                Output  = "?"
            };
            Add(input);
            return input;
        }
    }
}
