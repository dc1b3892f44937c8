/*
 * Filter settings for numeric data: lists of values to keep or to drop, plus two optional
 * inclusive bounds. The settings reach the base class through the protected Internal overrides,
 * and GetComparisonExpression formats each equality fragment. The lists are edited in the property
 * grid through EditableCollectionConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.CustomerExperience.Common.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    [Serializable]
    public class NumberFilterConfiguration : FilterConfigurationBase
    {
        #region Filter paramenters, can be serialized
        [DisplayName("Equals To")]
        [TypeConverter(typeof(EditableCollectionConverter))]
        [Description("Numbers equal to specified ones will be preserved.")]
        [Category("Filter Conditions")]
        public List<double?> EqualsTo
        {
            get { return _equalsTo; }
            set { _equalsTo = value; }
        }
        
        [DisplayName("Not Equals")]
        [TypeConverter(typeof(EditableCollectionConverter))]
        [Description("Numbers equal to specified ones will be filtered.")]
        [Category("Filter Conditions")]
        public List<double?> NotEqualsTo
        {
            get { return _notEqualsTo; }
            set { _notEqualsTo = value; }
        }

        [DisplayName("Less than or equal")]
        [Description("Numbers less than or equal will be preserved.")]
        [Category("Filter Conditions")]
        public double? LessThanOrEqual
        {
            get { return _lessThanOrEqual; }
            set { _lessThanOrEqual = value; }
        }

        [DisplayName("Greater than or equal")]
        [Description("Numbers greater than or equal will be preserved.")]
        [Category("Filter Conditions")]
        public double? GreaterThanOrEqual
        {
            get { return _greaterThanOrEqual; }
            set { _greaterThanOrEqual = value; }
        }
        #endregion

        #region Microsoft .NET Framework stuff

        /// <summary>
        /// A null argument or one of another type is unequal. Otherwise the base fields, both lists
        /// (through CollectionsUtil.Equals) and both bounds (through DoubleUtility.Compare) must
        /// all match.
        /// </summary>
        public override bool Equals(object obj)
        {
            NumberFilterConfiguration other = obj as NumberFilterConfiguration;
            if (other == null)
                return false;
            return base.Equals(other) &&
                CollectionsUtil.Equals(_equalsTo, other._equalsTo) &&
                CollectionsUtil.Equals(_notEqualsTo, other._notEqualsTo) &&
                DoubleUtility.Compare(_lessThanOrEqual, other._lessThanOrEqual) == 0 &&
                DoubleUtility.Compare(_greaterThanOrEqual, other._greaterThanOrEqual) == 0;
        }

        /// <summary>
        /// Every instance returns the same constant, which stays consistent with Equals for any
        /// field values. As a result, hashed collections place all such configurations in one
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }
        #endregion

        /// <summary>
        /// Exposes the typed lists as non-generic IList for the base class.
        /// </summary>
        protected override IList EqualsToInternal
		{
			get { return _equalsTo; }
		}

        protected override IList NotEqualsToInternal
        {
            get { return _notEqualsTo; }
        }

        /// <summary>
        /// The nullable bound is boxed: null when unset, otherwise a boxed double.
        /// </summary>
        protected override object LessThanOrEqualInternal
        {
            get { return _lessThanOrEqual; }
        }

        protected override object GreaterThanOrEqualInternal
        {
            get { return _greaterThanOrEqual; }
        }

        /// <summary>
        /// The value is formatted with the invariant culture, so a fractional number always
        /// yields for example " == 1.5", whatever the current culture.
        /// </summary>
        protected override string GetComparisonExpression(bool equals, object value)
        {
            // For example, equals false with value 3 gives " != 3".
            string sign = equals ? "==" : "!=";
            return string.Format(CultureInfo.InvariantCulture, " {0} {1}", sign, value);
        }

        #region Private data
        private double? _lessThanOrEqual;

        private double? _greaterThanOrEqual;

        /// <summary>
        /// The lists start empty rather than null.
        /// </summary>
        private List<double?> _equalsTo = new List<double?>();

        private List<double?> _notEqualsTo = new List<double?>();
        #endregion
    }
}
