/*
 * The parameter list of a study, with typed Add helpers. Most helpers build a parameter subclass
 * under the caller's name as given, append it and return it. GetNextNameFor supplies numbered
 * names where a helper, here or in StudyCurveDefinition, picks the name itself. Range checks run
 * only in AddInt and AddFloat, before anything is added.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Operators.Primitives;

namespace QUAREVIA.Operators
{
    public sealed class StudyParameterDefinitions: List<StudyParamDefinition>
    {
        /// <summary>
        /// Tries Prefix1, Prefix2 and so on, comparing case-insensitively: with Color1 and COLOR2
        /// present, Color yields Color3.
        /// </summary>
        internal string GetNextNameFor(string parameter)
        {
            string  name;
            int     n = 1;
            while (true)
            {
                name = String.Format("{0}{1}", parameter, n);
                if (Find(param => String.Equals(param.Name, name, StringComparison.InvariantCultureIgnoreCase)) == null)
                    break;
                ++n;
            }
            return name;
        }

        public StudyParamDefinition AddInt(string name, int defaultValue, int minValue = 0, int maxValue = 1000)
        {
            // The minimum must be strictly below the maximum, so min 5 with max 5 throws on
            // maxValue before the default is checked.
            if (minValue >= maxValue)
                throw new ArgumentOutOfRangeException("maxValue", "Shall be greater then minValue.");

            // Bounds are inclusive: with 0..1000, both 0 and 1000 pass and 1001 throws.
            if (defaultValue < minValue || maxValue < defaultValue)
                throw new ArgumentOutOfRangeException("defaultValue", "Shall be within minValue..maxValue range.");

            var parameter   = new StudyValueParamDef(name, defaultValue)
            {
                Integer = true,
                Min     = minValue,
                Max     = maxValue
            };
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddFloat(string name, double defaultValue, 
            double minValue = 0d, double maxValue = 1000d)
        {
            if (minValue >= maxValue)
                throw new ArgumentOutOfRangeException("maxValue", "Shall be greater then minValue.");

            // This is the same inclusive check as in AddInt, with fractional bounds allowed.
            if (defaultValue < minValue || maxValue < defaultValue)
                throw new ArgumentOutOfRangeException("defaultValue", "Shall be within minValue..maxValue range.");

            var parameter   = new StudyValueParamDef(name, defaultValue)
            {
                Integer = false,
                Min     = minValue,
                Max     = maxValue
            };
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddInput(StudyInputDefinition input, string value = "Close")
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Input parameters get generated names such as InputChoice1 and InputChoice2, and take
            // the input's name as their column.
            var name        = GetNextNameFor("InputChoice");
            var inputParam  = new StudyInputParamDef(name)
            {
                Value       = value,
                Column      = input.Name,
            };
            Add(inputParam);
            // Writing the generated name back links the input to its choice parameter and replaces
            // the "?" set by StudyInputDefinitions.Add.
            input.Output    = inputParam.Name;
            return inputParam;
        }

        public StudyParamDefinition AddColor(string name, System.Drawing.Color defaultColor)
        {
            // Unlike the other helpers here, colors are marked display-only.
            var parameter = new StudyColorParamDef(name, defaultColor)
            {
                AffectsDisplayOnly = true
            };
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddChoice(string name, string defaultChoice, IEnumerable<string> availableChoices)
        {
            // Each string becomes a Choice with a null Subst, and then the Choice overload does
            // the adding; a null list throws from the List constructor.
            var chores = new List<string>(availableChoices)
                .ConvertAll(str => new Choice {Name = str});
            return AddChoice(name, defaultChoice, chores);
        }

        public StudyParamDefinition AddChoice(string name, string defaultChoice, IEnumerable<Choice> availableChoices)
        {
            // The default is stored as given, and the choices are copied in enumeration order.
            var parameter   = new StudyChoiceParamDef(name) {Value = defaultChoice};
            foreach (var choice in availableChoices)
                parameter.Choices.Add(choice);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddCheck(string name, bool defaultValue)
        {
            var parameter   = new StudyCheckParamDef(name, defaultValue);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddSymbol(string name, SymbolType defaultSymbol)
        {
            var parameter   = new StudySymbolParamDef(name, defaultSymbol);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddDate(string name, DateTime defaultDate)
        {
            var parameter   = new StudyDateParamDef(name, defaultDate);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddTime(string name, DateTime defaultTime)
        {
            var parameter = new StudyTimeParamDef(name, defaultTime);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddCondition(string name)
        {
            var parameter = new StudyConditionParamDef(name);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddPrice(string name, double defaultValue)
        {
            var parameter = new StudyPriceStringParamDef(name, defaultValue);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddString(string name, string defaultValue)
        {
            var parameter = new StudyStringParamDef(name, defaultValue);
            Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Returns the concrete type so the result can be passed straight to AddBrowseButton.
        /// </summary>
        public StudyFileSelectParamDef AddFileSelect(string name)
        {
            var parameter = new StudyFileSelectParamDef(name);
            Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddBrowseButton(string name, StudyFileSelectParamDef referTo)
        {
            // The file-select parameter must already exist; only its name is kept.
            var parameter = new StudyBrowseButtonParamDef(name, referTo);
            Add(parameter);
            return parameter;
        }
    }
}
