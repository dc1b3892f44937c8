/*
 * Base for value providers: it keeps a fixed list of child boolean observers, copied from the
 * constructor arguments in their given order, and leaves the combining rule to
 * CalculateCompositeEnablement.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.Enablements.CompositeEnablementValueProvider
{
    abstract class CompositeEnablementValueProviderBase : ICompositeEnablementValueProvider
    {
        private readonly IEnumerable<IObserver<bool>> _observers;

        public abstract bool CalculateCompositeEnablement();

        protected CompositeEnablementValueProviderBase(params IObserver<bool>[] observers)
        {
            _observers = new List<IObserver<bool>>(observers);
        }

	    public IEnumerable<IObserver<bool>> Observers
        {
            get { return _observers; }
        }
    }
}
