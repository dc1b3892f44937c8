/*
 * Top-level description of a study or chart type, owning its inputs, outputs, parameters, curves
 * and layout. Instances come only from the two factory methods, which set the privately settable
 * name properties. The constructor gives Curves and Layout a reference to this definition, so the
 * parameters they create land in its Parameters list.
 */
using System;

namespace QUAREVIA.Operators
{   public sealed class StudyDefinition
    {
        /// <summary>
        /// Stays Guid.Empty until assigned, because neither factory sets it.
        /// </summary>
        public Guid                 Id;
        public string               Name            { get; private set; }
        public string               Abbreviation    { get; private set; }
        public string               Category        { get; private set; }
        public bool                 DefinesChartType{ get; private set; }
        
        public bool                 Overlayed;
        public int                  HelpIndex       = -1;
        public StudyEnablement      Enablement;
        
        public readonly StudyInputDefinitions   Inputs;
        public readonly StudyOutputDefinitions  Outputs;
        public readonly StudyParameterDefinitions Parameters;
        public readonly StudyCurveDefinitions   Curves;
        public readonly Layout                  Layout;

        public static StudyDefinition CreateStudyDefinition(string name, string abbreviation, string category)
        {
            return new StudyDefinition
            {
                Name            = name,
                Abbreviation    = abbreviation,
                Category        = category
            };
        }

        /// <summary>
        /// Chart-type definitions set DefinesChartType and leave Category null.
        /// </summary>
        public static StudyDefinition CreateChartTypeDefinition(string name, string abbreviation)
        {
            return new StudyDefinition
            {
                Name                = name,
                Abbreviation        = abbreviation,
                DefinesChartType    = true
            };
        }

        private StudyDefinition()
        {
            Inputs      = new StudyInputDefinitions();
            Outputs     = new StudyOutputDefinitions();
            Parameters  = new StudyParameterDefinitions();
            Curves      = new StudyCurveDefinitions(this);
            Layout      = new Layout(this);
        }

        /// <summary>
        /// Pairs a group index with a bit index, each a byte from 0 to 255; the default value has
        /// both at 0.
        /// </summary>
        public struct StudyEnablement
        {
            public readonly byte GroupIndex;
            public readonly byte BitIndex;

            public StudyEnablement(byte groupIndex, byte bitIndex)
            {
                GroupIndex  = groupIndex;
                BitIndex    = bitIndex;
            }
        }
    }
}
