/*
 * Copy contract for the operator state that IOperator.Calculate passes by reference.
 */
namespace QUAREVIA.Operators
{
    public interface IDeepCloneable
    {
        object DeepClone();
    }
}
