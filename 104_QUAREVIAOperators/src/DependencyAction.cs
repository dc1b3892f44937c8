/*
 * Actions a parameter Dependency carries; StudyMoreParamDef.TakeBackColorFrom uses
 * SetMoreParmColor with an empty value.
 */
namespace QUAREVIA.Operators
{
    public enum DependencyAction
    {
        SwitchEnabled       = 1,
        SwitchVisible       = 2,
        SwitchMinMax        = 3,

        SwitchIntFloat      = 10,
        
        SetValue            = 6,
        SetMoreParmColor    = 7,
    }
}
