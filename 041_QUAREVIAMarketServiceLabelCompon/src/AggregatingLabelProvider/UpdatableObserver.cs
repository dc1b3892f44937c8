/*
 * Holds one consumer's latest state and mapped value and raises events when they change. The
 * subscription manager drives it through IUpdatableObserver. SetLast maps a row with the data
 * mapper and makes the observer Available. SetState moves it to another status, and ResetLast
 * clears the value without an event. Release calls the release delegate once.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    /// <summary>
    /// Observer which stores data of DataRowType
    /// and allows to map DataRowType to DataType by mapper
    /// and store DataType updates data.
    /// </summary>
    /// <typeparam name="T">Resulted observer data type.</typeparam>
    /// <remarks>
    /// Implementation is not thread safe!
    /// </remarks>
    internal sealed class UpdatableObserver<T> : IObserver<T>, IReleasable, IUpdatableObserver
    {
        private readonly IDataMapper<T> _dataMapper;

        /// <summary>
        /// Set to null after the first Release, so later calls do nothing.
        /// </summary>
        private ReleaseDelegate _releaseDelegate;

        private ObserverState _state;
        private T _last;

        public UpdatableObserver(IDataMapper<T> dataMapper, ReleaseDelegate releaseDelegate)
        {
            _dataMapper = dataMapper.EnsureArgumentNotNull(nameof(dataMapper));
            _releaseDelegate = releaseDelegate.EnsureArgumentNotNull(nameof(releaseDelegate));
            _last = dataMapper.Empty;
            _state = new ObserverState(ObserverStatus.Initial, "Initial status");
        }

        public void Release()
        {
            if (_releaseDelegate != null)
            {
                _releaseDelegate(this);
                _releaseDelegate = null;
            }
        }

        /// <inheritdoc />
        public ObserverState GetState()
        {
            return _state;
        }

        /// <inheritdoc />
        public T GetLast()
        {
            return _last;
        }

        /// <inheritdoc />
        public event DataEventHandler<ObserverState> StateChanged;

        /// <inheritdoc />
        public event DataEventHandler<T> LastChanged;

        /// <inheritdoc />
        public void SetLast(IDataRow dataRow)
        {
            // The value is replaced first, so handlers of either event see the new value; a switch
            // to Available raises StateChanged only, not LastChanged.
            _last = createLast(dataRow);

            if (_state.Status == ObserverStatus.Available)
            {
                raiseLastChanged();
                return;
            }

            _state = new ObserverState(ObserverStatus.Available, "Last value was set.");
            raiseStateChanged();
        }

        /// <inheritdoc />
        public void SetState(ObserverState newState)
        {
            // Same status: the new state object is kept, but no event is raised and the value is
            // left as it is.
            if (_state.Status == newState.Status)
            {
                _state = newState;
                return;
            }

            // A status change drops the value before handlers see the new state.
            _last = _dataMapper.Empty;
            _state = newState;
            raiseStateChanged();
        }

        public void ResetLast()
        {
            // Raises no event and leaves the state as it is.
            _last = _dataMapper.Empty;
        }

        private T createLast(IDataRow dataRow)
        {
            return _dataMapper.Create(dataRow);
        }

        private void raiseStateChanged()
        {
            EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
        }

        private void raiseLastChanged()
        {
            EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<T>(_last));
        }
    }
}
