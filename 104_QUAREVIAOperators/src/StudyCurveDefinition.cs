/*
 * Describes how one study output is drawn as a curve and creates the display parameters that
 * control it. The Add methods create a display-only parameter, record in Properties that a curve
 * property reads it, and then add it to the study. The overloads that take an existing parameter
 * only record its name, and each Set method records a literal value under the same key instead.
 * StudyCurveDefinitions builds curves bound to their StudyDefinition, either around an existing
 * output definition or around a new one made from an expression and operator output names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Color = System.Drawing.Color;

namespace QUAREVIA.Operators
{
    public sealed class StudyCurveDefinition: IStudyCurveDefinition
    {
        public string          Name;
        public readonly StudyOutputDefinition Output;
        private readonly StudyDefinition _studyDefinition;

        /// <summary>
        /// Maps a curve property, keyed by name and index, to either a parameter name or a literal
        /// value; setProperty lets each key be written only once.
        /// </summary>
        public readonly Dictionary<PropertyKey, string> Properties 
            = new Dictionary<PropertyKey, string>();

        public readonly List<string> OperatorOutputs
            = new List<string>();

        public StudyCurveDefinition(StudyDefinition studyDefinition, StudyOutputDefinition outputDefinition)
        {
            if (studyDefinition == null)
                throw new ArgumentNullException("studyDefinition");
            if (outputDefinition == null)
                throw new ArgumentNullException("outputDefinition");
            _studyDefinition    = studyDefinition;
            Output              = outputDefinition;
        }

        public StudyParamDefinition AddColorParameter(Color defaultColor, int index = 0)
        {
            // Names are numbered across the whole study: with no Color parameters yet this yields
            // Color1, and the next call from any curve yields Color2.
            var name        = _studyDefinition.Parameters.GetNextNameFor("Color");
            var parameter   = new StudyColorParamDef(name, defaultColor)
            {
                Column              = "Color",
                AffectsDisplayOnly  = true
            };
             
            // The property is set before the parameter is added, so a duplicate Color key at this
            // index throws without leaving an unbound parameter in the study.
            setProperty(new PropertyKey { Name = "Color", Index = index }, parameter.Name);
            _studyDefinition.Parameters.Add(parameter);
            return parameter;
        }

        public void SetColor(Color color, int index = 0)
        {
            // Stores the encoded color itself, so opaque red becomes 0x000000FF, in the slot that
            // AddColorParameter would fill.
            setProperty(
                new PropertyKey { Name = "Color", Index = index },
                StudyColorParamDef.ToValue(color));
        }

        public StudyParamDefinition AddWeightParameter(double defaultWeight = 0.7)
        {
            // Checked before any name is generated or anything is added, so 0.05 throws while 0.1
            // and 100 pass.
            if (defaultWeight < 0.1 || 100d < defaultWeight)
                throw new ArgumentOutOfRangeException("defaultWeight", "Shall be within 0.1..100.0 range.");

            var name        = _studyDefinition.Parameters.GetNextNameFor("Weight");
            var parameter   = new StudyValueParamDef(name, defaultWeight)
            {
                AffectsDisplayOnly  = true,
                Column              = "Weight",
                Integer             = false,
                Min                 = 0.1,
                Max                 = 100d
            };

            setProperty("CurveWidth", parameter.Name);
            _studyDefinition.Parameters.Add(parameter);
            return parameter;
        }

        public void SetWeight(double weight)
        {
            setProperty("CurveWidth", StudyValueParamDef.ToValue(weight));
        }

        public StudyParamDefinition AddCurveTypeParameter(
            CurveType                   defaultType = CurveType.Line, 
            IEnumerable<CurveType>      availableTypes = null)
        {
            var name        =_studyDefinition.Parameters.GetNextNameFor("CurveType");
            var parameter   = new StudyChoiceParamDef(name) 
            {
                Value               = defaultType.ToString(),
                AffectsDisplayOnly  = true,
                Column              = "Display"
            };

            // With no list given, Line and Histogram are offered; both the choices and the default
            // are stored as member names.
            if (availableTypes == null)
                availableTypes = new [] { CurveType.Line, CurveType.Histogram };

            foreach (var type in availableTypes)
                parameter.Choices.Add(type.ToString());

            setProperty("CurveType", parameter.Name);
            _studyDefinition.Parameters.Add(parameter);
            return parameter;
        }

        public void SetCurveType(CurveType type)
        {
            setProperty("CurveType", type.ToString());
        }

        public StudyParamDefinition AddDisplayOffsetParameter()
        {
            // Uses the fixed name DisplayOffset instead of a numbered one and takes integers from
            // -10000 to 10000.
            var parameter   = new StudyValueParamDef("DisplayOffset", 0) 
            {
                Integer             = true,
                AffectsDisplayOnly  = true,
                Column              = "Offset",
                Min                 = -10000d,
                Max                 = 10000d
            };

            setProperty("DisplayOffset", parameter.Name);
            _studyDefinition.Parameters.Add(parameter);
            return parameter;
        }

        public void SetDisplayOffset(int offset)
        {
            setProperty("DisplayOffset", StudyValueParamDef.ToValue(offset));
        }

        public StudyParamDefinition AddShareScaleParameter(ShareScale defaultValue = ShareScale.Auto)
        {
            // Uses the fixed name ShareScale; the three choices are added in enum order as Auto,
            // On and Off, and Separate is not among them.
            var parameter = new StudyChoiceParamDef("ShareScale")
            {
                Value               = defaultValue.ToString(),
                AffectsDisplayOnly  = true,
                Column              = "ShareScale",
            };

            parameter.Choices.Add(ShareScale.Auto.ToString());
            parameter.Choices.Add(ShareScale.On.ToString());
            parameter.Choices.Add(ShareScale.Off.ToString());

            setProperty("ShareScale", parameter.Name);
            _studyDefinition.Parameters.Add(parameter);
            return parameter;
        }

        public void SetShareScale(ShareScale sharescale)
        {
            setProperty("ShareScale", sharescale.ToString());
        }

        public StudyParamDefinition AddMarkItParameter()
        {
            // Mark-it parameters are numbered ColorSignal1, ColorSignal2 and so on, and each is
            // bound to the ColorSignal property.
            var name        = _studyDefinition.Parameters.GetNextNameFor("ColorSignal");
            var parameter   = new StudyColorSignalParamDef(name)
            {
                AffectsDisplayOnly  = true,
                Column              = "MarkIt"
            };
            
            setProperty("ColorSignal", parameter.Name);
            _studyDefinition.Parameters.Add(parameter);
            return parameter;
        }

        public StudyParamDefinition AddDisplayOffsetParameter(StudyParamDefinition displayOffsetParameter)
        {
            // Binds an existing parameter without adding it to the study again, so several curves
            // can read one parameter.
            setProperty("DisplayOffset", displayOffsetParameter.Name);
            return displayOffsetParameter;
        }

        public StudyParamDefinition AddShareScaleParameter(StudyParamDefinition shareScaleParameter)
        {
            setProperty("ShareScale", shareScaleParameter.Name);
            return shareScaleParameter;
        }

        public void AddOutputsSwitch(string parameterName, string switchOffValue)
        {
            // The switch goes into the output definition's list, so any curve built on that same
            // output object sees it.
            Output.Switches.Add(parameterName, switchOffValue);
        }

        private void setProperty(PropertyKey key, string value)
        {
            // A duplicate key throws with the curve and key in the message, for example Curve 'MA'
            // already has a property 'Color, 1' specified.
            if (Properties.ContainsKey(key))
                throw new InvalidOperationException(String.Format("Curve '{0}' already has a property '{1}' specified", Name, key));
            Properties[key] = value;
        }

        /// <summary>
        /// A struct key, compared by Name and Index through default value equality; a plain string
        /// converts to a key with Index 0.
        /// </summary>
        public struct PropertyKey
        {
            public string Name;
            public int Index;

            public static implicit operator PropertyKey(string name)
            {
                return new PropertyKey {Name = name};
            }

            public override string ToString()
            {
                // Index 0 prints as the bare name, so {Color, 0} shows as Color and {Color, 2}
                // shows as Color, 2.
                return Index != 0 
                    ? String.Format("{0}, {1}", Name, Index) 
                    : Name;
            }
        }
    }

    public sealed class StudyCurveDefinitions: List<StudyCurveDefinition>
    {
        private readonly StudyDefinition _studyDefinition;

        internal StudyCurveDefinitions(StudyDefinition studyDefinition)
        {
            _studyDefinition = studyDefinition;
        }

        public IStudyCurveDefinition Add(string name, StudyOutputDefinition outputDefinition)
        {
            var curve = new StudyCurveDefinition(_studyDefinition, outputDefinition) {Name = name};
            Add(curve);
            return curve;
        }

        public IStudyCurveDefinition Add(string name, string expression, string[] operatorOutputs)
        {
            // A curve built from an expression needs at least one operator output name; a null or
            // empty array throws ArgumentException.
            if (operatorOutputs == null || operatorOutputs.Length == 0)
                throw new ArgumentException("No operator output is specified for the curve.", "operatorOutputs");

            // This output definition is held only by the curve; it is not added to the study's
            // Outputs list.
            var outDef  = new StudyOutputDefinition { Expression = expression };
            var curve   = new StudyCurveDefinition(_studyDefinition, outDef) { Name = name };
            curve.OperatorOutputs.AddRange(operatorOutputs);
            Add(curve);
            return curve;
        }
    }
}
