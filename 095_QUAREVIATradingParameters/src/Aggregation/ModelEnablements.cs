/*
 * Holds the aggregation-specific enablements. These are a per-leg flag array, indexed by leg
 * position, and a flag for whether offsets are enabled. Each setter raises a property change only
 * on a real change. The array is stored by reference, and Clone copies it.
 */
namespace QUAREVIA.Trading.Parameters.Aggregation
{
    using System;
    using QUAREVIA.Framework.Core.Utility;
    using System.Diagnostics;

    [DebuggerDisplay("")]
    public sealed class ModelEnablements : SymbolModelEnablements, ICloneable
    {
        private bool _areOffsetsEnabled = ARE_OFFSETS_ENABLED_DEFAULT;

        // legIndex is 0-based index.
        public bool IsLegEnabled(int legIndex)
        {
            // Reads the array set by SetIcebergEnablements, so that setter must have been called
            // first with an array that covers legIndex.
            QUAREVIAUtils.VerifyArgumentInRange(legIndex, 0, _icebergEnabled.Length, "legIndex");
            return _icebergEnabled[legIndex];
        }

        #region Internal members

        private static readonly bool ARE_OFFSETS_ENABLED_DEFAULT = true;

        #endregion
        #region Instance fields and properties

        private bool[] _icebergEnabled;

        // It is legIndex -> leg.UseIcebergOrders
        public void SetIcebergEnablements(bool[] enablements)
        {
            // The first call, while the field is still null, always stores the array and raises
            // the event. Later calls skip an array whose elements all match.
            if (_icebergEnabled != null && areArraysEqual(enablements))
                return;

            // Stores the caller's array reference itself, so later edits by the caller change
            // these flags without any event.
            _icebergEnabled = enablements;
            RaisePropertyChanged("IcebergEnabled");
        }

        public bool AreOffsetsEnabled
        {
            get { return _areOffsetsEnabled; }
            set
            {
                if (_areOffsetsEnabled != value)
                {
                    _areOffsetsEnabled = value;
                    RaisePropertyChanged("AreOffsetsEnabled");
                }
            }
        }

        #endregion
        #region Implementation of ICloneable interface

        /// <summary>
        /// The new instance gets its own copy of the array, so the clone and the original never
        /// share flags.
        /// </summary>
        public object Clone()
        {
            var clone = new ModelEnablements();

            if (_icebergEnabled != null)
            {
                var copy = new bool[_icebergEnabled.Length];
                Array.Copy(_icebergEnabled, 0, copy, 0, _icebergEnabled.Length);
                clone.SetIcebergEnablements(copy);
            }

            clone.AreOffsetsEnabled = _areOffsetsEnabled;

            return clone;
        }

        #endregion
        #region Private members

        /// <summary>
        /// The same reference counts as equal, and a null argument does not. Otherwise the arrays
        /// must match in length and in every element. It is only called when _icebergEnabled is not
        /// null.
        /// </summary>
        private bool areArraysEqual(bool[] enabToCompare)
        {
            if (_icebergEnabled == enabToCompare)
                return true;
            if (enabToCompare == null)
                return false;
            if (_icebergEnabled.Length != enabToCompare.Length)
                return false;

            for (int i = 0, cnt = enabToCompare.Length; i < cnt; ++i)
            {
                if (_icebergEnabled[i] != enabToCompare[i])
                    return false;
            }

            return true;
        }

        #endregion
    }
}
