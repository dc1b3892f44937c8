/*
 * Base for per-order outputs that hold a value and its display text, both recomputed from an
 * IOrderState on each Update call through two abstract methods. Unless overridden, the request
 * state is Ok and Subscribe and Unsubscribe do nothing.
 */
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal abstract class OrderValueOutputBase<T> : IOrderValueOutput<T>
    {
        protected string FormattedValue;

        private T _value;

        #region Methods of IOrderValueOutput
        public virtual ValueRequestState State
        {
            get { return ValueRequestState.Ok; }
        }

        public T GetValue()
        {
            return _value;
        }

        public virtual string GetFormattedValue()
        {
            return FormattedValue;
        }

        public virtual void Subscribe()
        {
        }

        public virtual void Unsubscribe()
        {
        }

        public void Update(IOrderState orderState)
        {
            // The value is stored before the text is formatted, so a formatter that reads the
            // stored value sees the new one.
            _value = GetValue(orderState);
            FormattedValue = GetFormattedValue(orderState);
        }
        #endregion

        protected abstract T GetValue(IOrderState orderState);
        protected abstract string GetFormattedValue(IOrderState orderState);
    }
}
