using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Controls.Utility.Miscellaneous
{
    /// <summary>
    /// Undo/redo history of states. <see cref="Save"/> appends a state after the current one
    /// (dropping any states that could have been redone) and makes it current; when more than
    /// the maximum number of states are kept, the oldest is dropped. <see cref="Undo"/> and
    /// <see cref="Redo"/> move the current position. Every change raises <see cref="Changed"/>.
    /// The archive stores the given objects as they are; callers store copies if they keep
    /// editing them.
    /// </summary>
    public class RollbackArchive<T>
    {
        private readonly List<T> _states = new List<T>();
        private readonly int _maximumCount;
        private int _currentIndex = -1;

        /// <param name="maximumCount">How many states are kept at most (at least 1).</param>
        public RollbackArchive(int maximumCount)
        {
            if (maximumCount < 1)
                throw new ArgumentOutOfRangeException("maximumCount", maximumCount, "The archive must keep at least one state.");
            _maximumCount = maximumCount;
        }

        /// <summary>Raised after the states or the current position changed.</summary>
        public event EventHandler Changed;

        /// <summary>The current state, or the default value when the archive is empty.</summary>
        public T Current
        {
            get { return _currentIndex < 0 ? default(T) : _states[_currentIndex]; }
        }

        /// <summary>Number of states kept.</summary>
        public int Count
        {
            get { return _states.Count; }
        }

        /// <summary>Whether there is an older state to go back to.</summary>
        public bool CanUndo
        {
            get { return _currentIndex > 0; }
        }

        /// <summary>Whether an undone state can be restored.</summary>
        public bool CanRedo
        {
            get { return _currentIndex >= 0 && _currentIndex < _states.Count - 1; }
        }

        /// <summary>Makes <paramref name="state"/> the current state, discarding the redo states.</summary>
        public void Save(T state)
        {
            int redoStart = _currentIndex + 1;
            if (redoStart < _states.Count)
                _states.RemoveRange(redoStart, _states.Count - redoStart);

            _states.Add(state);
            if (_states.Count > _maximumCount)
                _states.RemoveRange(0, _states.Count - _maximumCount);
            _currentIndex = _states.Count - 1;
            onChanged();
        }

        /// <summary>Steps back to the previous state.</summary>
        public void Undo()
        {
            if (!CanUndo)
                throw new InvalidOperationException("There is no state to undo to.");
            _currentIndex--;
            onChanged();
        }

        /// <summary>Steps forward to the state undone last.</summary>
        public void Redo()
        {
            if (!CanRedo)
                throw new InvalidOperationException("There is no state to redo to.");
            _currentIndex++;
            onChanged();
        }

        /// <summary>Drops all states.</summary>
        public void Clear()
        {
            _states.Clear();
            _currentIndex = -1;
            onChanged();
        }

        private void onChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
