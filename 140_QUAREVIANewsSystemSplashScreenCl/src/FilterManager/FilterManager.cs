using System;
using System.Collections.Generic;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.News.System.SplashScreen.ClientContract.FilterManager;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.Client.FilterManager
{
    /// <summary>
    /// The headline filters of the splash screen (news categories; the empty filter means all
    /// headlines). The first filter is current at the start. Once filters are marked active (their
    /// headlines have arrived), the current filter moves on to the next active one in the configured
    /// order every <see cref="ROTATION_PERIOD"/> milliseconds and <see cref="FilterChanged"/> is
    /// raised on a timer thread.
    /// </summary>
    public sealed class FilterManager : IFilterManager
    {
        /// <summary>
        /// Milliseconds a filter stays current before the next active one takes its place.
        /// </summary>
        private const int ROTATION_PERIOD = 10000;

        private readonly object _syncRoot = new object();
        private readonly string[] _filters;
        private readonly List<string> _activeFilters = new List<string>();
        private string _currentFilter;
        private Timer _rotationTimer;

        /// <summary>
        /// Creates the manager over <paramref name="filters"/>, in the order they are shown.
        /// </summary>
        /// <param name="filters">The filter values; the first one is current at the start.</param>
        public FilterManager(string[] filters)
        {
            _filters = (string[])Guard.ArgumentNotNull(filters, "filters").Clone();
            _currentFilter = _filters.Length > 0 ? _filters[0] : string.Empty;
        }

        /// <summary>
        /// Raised when the current filter has changed.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// All filters, in the configured order.
        /// </summary>
        public IEnumerable<string> Filters
        {
            get { return _filters; }
        }

        /// <summary>
        /// The filter whose headlines are shown now.
        /// </summary>
        public string CurrentFilter
        {
            get
            {
                lock (_syncRoot)
                {
                    return _currentFilter;
                }
            }
        }

        /// <summary>
        /// Marks <paramref name="filterValue"/> as having headlines to show, so that the rotation
        /// includes it; the first call starts the rotation.
        /// </summary>
        public void SetFilterActive(string filterValue)
        {
            Guard.ArgumentNotNull(filterValue, "filterValue");
            lock (_syncRoot)
            {
                if (Array.IndexOf(_filters, filterValue) < 0)
                {
                    Log.Warn("[{0}]: SetFilterActive - unknown filter '{1}'", GetType().Name, filterValue);
                    return;
                }

                if (!_activeFilters.Contains(filterValue))
                {
                    _activeFilters.Add(filterValue);
                }

                if (_rotationTimer == null)
                {
                    _rotationTimer = new Timer(rotationTimer_OnTick, null, ROTATION_PERIOD, ROTATION_PERIOD);
                }
            }
        }

        /// <summary>
        /// Stops the rotation and forgets the active filters.
        /// </summary>
        public void Stop()
        {
            lock (_syncRoot)
            {
                if (_rotationTimer != null)
                {
                    _rotationTimer.Dispose();
                    _rotationTimer = null;
                }

                _activeFilters.Clear();
            }
        }

        private void rotationTimer_OnTick(object state)
        {
            lock (_syncRoot)
            {
                if (_rotationTimer == null)
                {
                    return;
                }

                // The next active filter after the current one in the configured order, wrapping
                // around; with one active filter that is the current one and nothing changes.
                string next = null;
                int currentIndex = Array.IndexOf(_filters, _currentFilter);
                for (int step = 1; step <= _filters.Length && next == null; step++)
                {
                    string candidate = _filters[(currentIndex + step) % _filters.Length];
                    if (_activeFilters.Contains(candidate))
                    {
                        next = candidate;
                    }
                }

                if (next == null || next == _currentFilter)
                {
                    return;
                }

                _currentFilter = next;
            }

            Log.Debug("[{0}]: current filter is now '{1}'", GetType().Name, CurrentFilter);
            EventsHelper.SafeInvoke(FilterChanged, this, EventArgs.Empty);
        }
    }
}
