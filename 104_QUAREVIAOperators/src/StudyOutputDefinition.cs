/*
 * Study outputs and the switches attached to them. Each output holds an expression and a list of
 * parameter name and switch-off value pairs, which StudyCurveDefinition.AddOutputsSwitch fills;
 * ShowInCursor starts true.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Operators
{
    public sealed class StudyOutputDefinition
    {
        public string   Name;
        public Guid     Id;
        public string   Expression;
        public string   OperatorOutput;
        public bool     ShowInCursor    = true;
        public readonly StudyOutputSwitches Switches = new StudyOutputSwitches();
    }

    public sealed class StudyOutputDefinitions: List<StudyOutputDefinition>
    {
        /// <summary>
        /// Sets only the name and expression; Id stays Guid.Empty and OperatorOutput stays null
        /// until assigned.
        /// </summary>
        public StudyOutputDefinition Add(string name, string expression)
        {
            var output = new StudyOutputDefinition
            {
                Name        = name,
                Expression  = expression
            };
            Add(output);
            return output;
        }
    }

    public struct StudyOutputSwitch
    {
        public readonly string ParameterName;
        public readonly string SwitchOffValue;

        public StudyOutputSwitch(string parameterName, string switchOffValue)
        {
            ParameterName   = parameterName;
            SwitchOffValue  = switchOffValue;
        }
    }

    /// <summary>
    /// Adding the same parameter twice keeps both entries, because this is a plain list.
    /// </summary>
    public sealed class StudyOutputSwitches: List<StudyOutputSwitch>
    {
        public void Add(string parameterName, string switchOffValue)
        {
            Add(new StudyOutputSwitch(parameterName, switchOffValue));
        }
    }
}
