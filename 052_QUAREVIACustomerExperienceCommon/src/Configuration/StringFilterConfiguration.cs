/*
 * Filter settings for text data: patterns to keep (EqualsTo, shown as Like) and patterns to drop
 * (NotEqualsTo, shown as Not Like). The lists reach the base class through the Internal overrides.
 * GetComparisonExpression turns each pattern into a quoted SQL LIKE or NOT LIKE fragment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.CustomerExperience.Common.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    [Serializable]
    public class StringFilterConfiguration : FilterConfigurationBase
    {
        #region Filter paramenters, can be serialized
        [DisplayName("Like")]
        [TypeConverter(typeof(EditableCollectionConverter))]
        [Description("Data elements that matches these pattern will be preserved. SQL like operator is possible. If you don't know exact name use % as wildcard.")]
        [Category("Filter Conditions")]
        public List<string> EqualsTo
        {
            get { return _equalsTo; }
            set { _equalsTo = value; }
        }

        [DisplayName("Not Like")]
        [TypeConverter(typeof(EditableCollectionConverter))]
        [Description("Data elements that matches these pattern will be filtered. SQL like operator is possible. If you don't know exact name use % as whild card.")]
        [Category("Filter Conditions")]
        public List<string> NotEqualsTo
        {
            get { return _notEqualsTo; }
            set { _notEqualsTo = value; }
        }
        #endregion

        #region Microsoft .NET Framework stuff

        public override bool Equals(object obj)
        {
            StringFilterConfiguration other = obj as StringFilterConfiguration;
            if (other == null)
                return false;
            // Both the base fields and both pattern lists must match, as compared by
            // CollectionsUtil.Equals.
            return base.Equals(other) &&
                CollectionsUtil.Equals(_equalsTo, other._equalsTo) &&
                CollectionsUtil.Equals(_notEqualsTo, other._notEqualsTo);
        }

        public override int GetHashCode()
        {
            // Every instance returns the same constant, which keeps GetHashCode consistent with
            // Equals.
            return 2;
        }
        #endregion

        protected override IList EqualsToInternal
        {
            get { return _equalsTo; }
        }

        protected override IList NotEqualsToInternal
        {
            get { return _notEqualsTo; }
        }

        protected override string GetComparisonExpression(bool equals, object value)
        {
            string sign = equals ? "LIKE" : "NOT LIKE";
            // Single quotes are doubled as SQL string literals require, e.g. it's becomes it''s.
            // The % wildcard passes through unchanged.
            string pattern = value == null ? null : value.ToString().Replace("'", "''");
            // For example, equals true with "abc%" gives " LIKE 'abc%'", and a null value formats
            // as empty, giving " LIKE ''".
            return string.Format(" {0} '{1}'", sign, pattern);
        }

        #region Private data
        private List<string> _equalsTo = new List<string>();
        
        private List<string> _notEqualsTo = new List<string>();
        #endregion
    }
}
