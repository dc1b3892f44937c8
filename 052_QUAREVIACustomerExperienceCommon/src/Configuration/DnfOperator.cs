using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>Enumeration of the operators used in DNF.</summary>
    [ TypeConverter( "QUAREVIA.Framework.UI.WebControls.EnumTypeConverter, QUAREVIA.Framework.UI.WebControls" ) ]
    public enum DnfOperator
    {
        /// <summary>Two/Multiple conditions combined with OR.</summary>
        OR = 0, 
        
        /// <summary>Two/Multiple conditions combined with AND</summary>
        AND = 1, 
        
        /// <summary>Negation of the condition</summary>
        NOT = 2,

        /// <summary>Two/Multiple conditions combined with OR NOT</summary>
        [Description("OR NOT")]
        ORNOT = 3,

        /// <summary>Two/Multiple conditions combined with AND NOT</summary>
        [Description("AND NOT")]

        ANDNOT = 4
    }
}
