namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    using System; 

    /// <summary>
    /// Font size dictionary key whose hash code is a hash of float.
    /// </summary>
    internal class FontSizeKey
    {
        #region Private members

        private readonly float _value;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FontSizeKey"/> class with a given float as a hash.
        /// </summary>
        /// <param name="value">The value of the font size.</param>
        public FontSizeKey(float value)
        {
            _value = value;
        } // FontSizeKey c'tor

        public float Value { [System.Diagnostics.DebuggerStepThrough] get { return _value; } }

        /// <summary>
        /// Gets the hash code of the font size.
        /// </summary>
        /// <returns>Hash code based on the internal value.</returns>
        public override int GetHashCode()
        {
            // Equal floats hash equally here, which Dictionary lookups rely on.
            return _value.GetHashCode();    
        } // GetHashCode

        /// <summary>
        /// Checks to see if two font sizes are the same.
        /// </summary>
        /// <param name="obj">The font size object to compare to.</param>
        /// <returns><see langword="true"/> if the sizes are equal.
        /// </returns>
        public override bool Equals(object obj)
        {
            FontSizeKey other = obj as FontSizeKey;
            if (other == null)
            {
                return false;
            }

            // Single.Epsilon is the smallest positive float, so this holds only for exactly equal
            // values, keeping it consistent with GetHashCode.
            return Math.Abs(other._value - _value) < Single.Epsilon;
        } // Equals
    } // class FontSizeKey
} // namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
