/*
 * A fixed-size rolling window of doubles, kept in a circular array and read through IList with
 * index 0 as the oldest value. When the window is at capacity, each new value drops the oldest
 * one. SaveState and RestoreState let a caller enqueue tentative values and then roll back to a
 * snapshot. While a snapshot exists, the array grows instead of overwriting slots the snapshot
 * still needs. Every IList mutator throws, so Enqueue is the only way to add data, and enumeration
 * fails if Enqueue runs during it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace ChartingAPI
{
    [DebuggerTypeProxy(typeof(DebugView))]
    [DebuggerDisplay("Count = {Count}")]
    public sealed class OperatorDataQueue : IList<double>
    {
        /// <summary>
        /// Live values occupy _count slots starting at _begin, wrapping past the end of the array.
        /// </summary>
        private double[] _data;
        private int _maxQueueSize;
        private int _begin;
        private int _count;
        /// <summary>
        /// Snapshot taken by SaveState; a nonzero _savedCount marks slots from _savedBegin onward
        /// that Enqueue must not overwrite.
        /// </summary>
        private int _savedBegin;
        private int _savedCount;
        /// <summary>
        /// Bumped by every Enqueue so an active enumerator can detect the change.
        /// </summary>
        private int _version;

        public OperatorDataQueue(int maxSize)
        {
            _maxQueueSize = maxSize;   
            // One spare slot lets a full queue write the new value into the free slot before
            // _begin advances. It also lets the enumerator tell full from empty: with maxSize 3
            // the length is 4, so begin 0 and count 3 give end 3, whereas an empty queue has end
            // equal to begin.
            _data = new double[maxSize + 1]; 
        }

        public bool IsFull { get { return _count == _maxQueueSize; } }

        public void ClearQueue()
        {
            _savedCount = 0;
            _count = 0;
            _begin = 0;
            _savedBegin = 0;
        }

        public void Enqueue(double value)
        {
            // _begin is below the array length and _count never exceeds it, so one subtraction is
            // enough to wrap.
            int endPos = _begin + _count;
            if (endPos >= _data.Length)
                endPos -= _data.Length;

            // Writing here would overwrite the oldest saved value. The array therefore doubles
            // first, with the saved block moved to slot 0, and the call repeats against the larger
            // array.
            if (_savedCount > 0 && endPos == _savedBegin)
            {
                increaseCapacity();
                Enqueue(value);
                return;
            }

            // At capacity the oldest value is dropped by advancing _begin, and _count stays the
            // same.
            if (IsFull)
            {
                if (++_begin == _data.Length)
                    _begin = 0;
            }
            else
            {
                _count++;
            }
            _data[endPos] = value;
            _version++;
        }

        /// <summary>
        /// Records positions only; the saved values stay readable because Enqueue grows the array
        /// rather than write over the slot at _savedBegin.
        /// </summary>
        public void SaveState()
        {
            _savedBegin = _begin;
            _savedCount = _count;
        }

        /// <summary>
        /// Values enqueued since SaveState stay in the array but fall outside the restored window,
        /// so later writes reuse their slots.
        /// </summary>
        public void RestoreState()
        {
            _begin = _savedBegin;
            _count = _savedCount;
        }

        /// <summary>
        /// Scans from oldest to newest using ==, so a NaN item is never found.
        /// </summary>
        public int IndexOf(double item)
        {
            int index = 0;
            foreach (var d in this)
            {
                if (d == item)
                    return index;
                index++;
            }
            return -1;
        }

        public void Insert(int index, double item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Callers must keep index below Count, since no range check is made here. Example: length
        /// 4, _begin 3, index 2 gives position 5, which wraps to slot 1.
        /// </summary>
        public double this[int index]
        {
            get
            {
                int dataPos = index + _begin;
                return _data[dataPos < _data.Length ? dataPos : dataPos - _data.Length];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void Add(double item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same scan as IndexOf, so NaN values never match.
        /// </summary>
        public bool Contains(double item)
        {
            foreach (var d in this)
                if (d == item)
                    return true;

            return false;
        }

        public void CopyTo(double[] array, int arrayIndex)
        {
            // Source indices run from 0 up to Count, written from destination arrayIndex in
            // logical order.
            for (int colIndex = 0, end = _count; colIndex < end; ++colIndex)
            {
                // Stops at the end of the destination instead of throwing, so a short array
                // receives only the oldest values that fit.
                int destinationIndex = colIndex + arrayIndex;
                if (destinationIndex >= array.Length)
                    break;
                array[destinationIndex] = this[colIndex];
            }
        }

        public int Count { get { return _count; } }

        /// <summary>
        /// Reported as read-only because Add, Insert, Remove, Clear and the indexer setter all
        /// throw.
        /// </summary>
        public bool IsReadOnly { get { return true; } }

        public bool Remove(double item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<double> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Enqueue calls this only while a snapshot exists. It doubles the array and rotates it so
        /// the saved begin lands at index 0, then rebases _begin as its forward distance from the
        /// old _savedBegin. Example: length 4, _savedBegin 2, _begin 0: slots 2-3 and then 0-1 move
        /// to new slots 0-3, and _begin becomes 4 - 2 + 0 = 2.
        /// </summary>
        private void increaseCapacity()
        {
            double[] newData = new double[_data.Length * 2];
            int iterBegin = (_savedCount > 0) ? _savedBegin : _begin;
            Array.Copy(_data, iterBegin, newData, 0, _data.Length - iterBegin);
            Array.Copy(_data, 0, newData, _data.Length - iterBegin, iterBegin);
            _begin = (_begin >= _savedBegin) ? _begin - _savedBegin : _data.Length - _savedBegin + _begin;
            _savedBegin = 0;
            _data = newData;
        }

        [Serializable]
        private struct Enumerator : IEnumerator<double>
        {
            OperatorDataQueue _dataQueue;
            int _version;
            int _currentIndex;
            /// <summary>
            /// Slot one past the newest value, fixed when the enumerator is created.
            /// </summary>
            int _end;

            public Enumerator(OperatorDataQueue dataQueue)
            {
                _dataQueue = dataQueue;
                _version = _dataQueue._version;
                _currentIndex = -1;
                _end = _dataQueue._begin + _dataQueue._count;
                if (_end >= _dataQueue._data.Length)
                    _end -= _dataQueue._data.Length;
            }

            public double Current
            {
                get
                {
                    // Before the first MoveNext, or after the last one has set Int32.MinValue,
                    // there is no current value.
                    if (_currentIndex < 0)
                        throw new InvalidOperationException();
                    return _dataQueue._data[_currentIndex];
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                // Throws if Enqueue ran since creation or if enumeration already finished;
                // Int32.MinValue marks the finished state.
                if (_version != _dataQueue._version || _currentIndex == Int32.MinValue)
                    throw new InvalidOperationException();

                // The first call starts at _begin, and later calls advance one slot, wrapping to
                // 0. An empty queue has _end equal to _begin, so it yields nothing.
                if (_currentIndex < 0)
                {
                    _currentIndex = _dataQueue._begin;
                }
                else if (++_currentIndex == _dataQueue._data.Length)
                    _currentIndex = 0;

                if (_currentIndex == _end)
                {
                    _currentIndex = Int32.MinValue;
                    return false;
                }
                return true;
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }
        }

        internal sealed class DebugView
        {
            public DebugView(IList<double> list)
            {
                _list = list;
            }

            /// <summary>
            /// RootHidden shows the elements directly under the queue in the debugger, oldest
            /// first, as produced by CopyTo.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public double[] Items
            {
                get
                {
                    var arr = new double[_list.Count];
                    _list.CopyTo(arr, 0);
                    return arr;                           
                }
            }

            IList<double> _list;
        }
    }
}
