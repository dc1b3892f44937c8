/*
 * Registers receivers that are to be handed objects of a given class type.
 */
namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal interface IInjector
    {
        void RegisterReceiver<T>(IReceiver<T> receiver) where T: class;
    }
}
