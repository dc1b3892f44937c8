/*
 * Receives an object of a reference type through InjectObject.
 */
namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal interface IReceiver<T> where T : class
    {
        void InjectObject(T obj);
    }
}
