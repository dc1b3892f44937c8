/*
 * Stores values by integer key. Keys within a fixed inclusive range go into a preallocated array,
 * and any other key goes into a dictionary. Every access checks the range first, so in-range keys
 * cost one subtraction while the rest use hashing.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal sealed class FastIndexMap<TValue>
    where TValue : struct
  {
    #region [ Fields ]

    private readonly int _endIndex;
    private readonly int _beginIndex;
    /// <summary>
    /// Slot i holds key _beginIndex + i. For a map built with (32, 255) the array has 224 slots,
    /// and key 65 lives in slot 33.
    /// </summary>
    private readonly TValue[] _rangedValues;
    private readonly Dictionary<int, TValue> _valuesMap;

    #endregion

    #region [ Constructor ]

    public FastIndexMap(int beginIndex, int endIndex)
    {
      // Both bounds must be positive, and endIndex must not be below beginIndex. A range such as
      // (5, 5) gives a one-slot array.
      QUAREVIAUtils.Verify(beginIndex > 0 && endIndex > 0, "Indices should be positive.");
      QUAREVIAUtils.Verify(endIndex >= beginIndex, "Invalid range.");
      _beginIndex = beginIndex;
      _endIndex = endIndex;
      int arraySize = endIndex - beginIndex + 1;
      _rangedValues = new TValue[arraySize];
      _valuesMap = new Dictionary<int, TValue>();
    }

    #endregion

    #region [ Properties ]

    public TValue this[int index]
    {
      // Outside the range the dictionary indexer is used, so reading a key that was never written
      // throws KeyNotFoundException. Inside the range an unwritten key returns default(TValue).
      get { return isIndexInArrayBounds(index) ? _rangedValues[index - _beginIndex] : _valuesMap[index]; }
      set
      {
        if (isIndexInArrayBounds(index))
          _rangedValues[index - _beginIndex] = value;
        else
          _valuesMap[index] = value;
      }
    }

    #endregion

    #region [ Public ]

    /// <summary>
    /// Every key inside the range counts as present, whether or not it was written.
    /// </summary>
    public bool Contains(int index)
    {
      return isIndexInArrayBounds(index) || _valuesMap.ContainsKey(index);
    }

    public bool TryGetValue(int index, out TValue value)
    {
      if (isIndexInArrayBounds(index))
      {
        value = _rangedValues[index - _beginIndex];
        return true;
      }
      return _valuesMap.TryGetValue(index, out value);
    }

    #endregion

    #region [ Private ]

    private bool isIndexInArrayBounds(int index)
    {
      return index >= _beginIndex && index <= _endIndex;
    }

    #endregion
  }
}
