using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>
    /// Configuration of filter. Filter monitors value changes and provides the information whether the value is fulfilling the conditions (selected value(s), maximal value, minimal value, etc.)
    /// </summary>
    [Serializable]
    public partial class FilterConfigurationBase : DataSinkConfiguration
    {
        private const string OPERATOR_OR = "OR";
        private const string OPERATOR_AND = "AND";
        private const string OPERATOR_GREATER_THAN_OR_EQUAL = ">=";
        private const string OPERATOR_LESS_THAN_OR_EQUAL = "<=";
        private const string VALUE_TRUE = "TRUE";
        private const string VALUE_CAPTION = "value";

        #region Properties

        /// <summary>
        /// Gets the expression used to filter incoming values.
        /// </summary>
        /// <remarks>
        /// Careful when adding new field to this class. For any IFilter/IAggregation that is saved to the WorkFile, all public properties will be serialized.
        /// This includes this property for all classes that derives from the FilterConfigurationBase. Expression property will be also serialized.
        /// This will breaks the backward-compatibility for derived types unless the new property is marked with XmlIgnore attribute.
        /// </remarks>
        [DbIgnore]
        [XmlIgnore]
        [Description("Expression used to filter incoming values.")]
        [DisplayName("Expression")]
        [Category("Filter Conditions")]
        public string Expression
        {
            get
            {
                var expression = new StringBuilder();
                // Parts are always joined in this fixed order with AND, e.g. "(value >= 5) AND
                // (value <= 10)"; reordering changes the displayed text.
                appendSubExpression(getGreaterThanOrEqualSubExpression(), ref expression);
                appendSubExpression(getLessThanOrEqualSubExpression(), ref expression);
                appendSubExpression(getEqualsToSubExpression(), ref expression);
                appendSubExpression(getNotEqualsToSubExpression(), ref expression);

                // A filter without any condition is shown as "(TRUE)", meaning it accepts every
                // value.
                return expression.Length == 0 ? String.Format("({0})", VALUE_TRUE) : expression.ToString();
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterConfigurationBase"/> class.
        /// </summary>
        /// <remarks>
        /// Required for deserialization
        /// </remarks>
        public FilterConfigurationBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterConfigurationBase"/> class.
        /// </summary>
        /// <param name="id">ID of the configuration.</param>
        /// <param name="name">Name of the configuration.</param>
        /// <param name="input">Name of the input data element.</param>
        /// <param name="configurationSetID">ID of the configuration set</param>
        public FilterConfigurationBase(int id, string name, string input, int configurationSetID)
            : base(id,name,input,DataElementAttributes.None, configurationSetID)
        {
            
        }

        #endregion

        /// <summary>
        /// Gets or sets the name of the filter.
        /// </summary>
        [Description(@"Name of the condition. Can be used as data source for other processing code (condition, studies and condition alerts). Please edit carefully. It can be put into use already. Try giving condition names which allow changing parameters without condition renaming ('High CPU Usage' vs 'CPU >= 40%')")]
        [DisplayName("Condition Name")]
        [XmlIgnore]
        [Category("Input/Output")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets filter attributes
        /// </summary>
        [DbIgnore]
        public override DataElementAttributes Attributes
        {
            get { return base.Attributes; }
            set { base.Attributes = value; }
        }

        /// <summary>
        /// Copies all the properties from this instance to the given parameter.
        /// </summary>
        /// <param name="config">Config to which the properties should be replicated</param>
        protected void ReplicateTo(FilterConfigurationBase config)
        {
            // Attributes are not copied here, so a replica keeps its own attribute value.
            config.Name = this.Name;
            config.Input = this.Input;
            config.ID = this.ID;
            config.ConfigurationSetID = this.ConfigurationSetID;
        }

        /// <summary>
        /// Gets the list of values for 'Equals' condition.
        /// </summary>
        protected virtual IList EqualsToInternal
        {
            // Derived filters override these; null from the base means the condition is not set
            // and adds nothing to Expression.
            get {return null;}
        }

        /// <summary>
        /// Gets the list of values for 'Not equals' condition.
        /// </summary>
        protected virtual IList NotEqualsToInternal
        {
            get {return null;}
        }

        /// <summary>
        /// Gets the maximal value (less or equal) for current value.
        /// </summary>
        protected virtual object LessThanOrEqualInternal
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the minimal value (greater or equal) for current value.
        /// </summary>
        protected virtual object GreaterThanOrEqualInternal
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the equals to sub-expression. It takes values of 'EqualsTo' properties as array and OR between all of them.
        /// </summary>
        /// <returns>Expression representing 'EqualsTo' subexpression.</returns>
        private string getEqualsToSubExpression()
        {
            if (EqualsToInternal != null && EqualsToInternal.Count > 0)
            {
                var expression = new StringBuilder();

                foreach (var value in EqualsToInternal)
                {
                    string subExpression = String.Format("({0}{1})", VALUE_CAPTION, GetComparisonExpression(true, value));
                    if (expression.Length == 0)
                    {
                        expression.Append(subExpression);
                    }
                    else
                    {
                        expression.AppendFormat(" {0} {1}", OPERATOR_OR, subExpression);
                    }
                }

                // Several equal values are wrapped in one extra pair of parentheses so the OR
                // group binds inside the surrounding AND; e.g. "((value = 1) OR (value = 2))".
                return String.Format(EqualsToInternal.Count == 1 ? "{0}" : "({0})", expression);

            }

            return null;
        }

        /// <summary>
        /// Gets the not equals to sub-expression. It takes values of 'NotEqualsTo' properties as array and AND between all of them.
        /// </summary>
        /// <returns>Expression representing 'NotEqualsTo' subexpression.</returns>
        private string getNotEqualsToSubExpression()
        {
            if (NotEqualsToInternal != null && NotEqualsToInternal.Count > 0)
            {
                var expression = new StringBuilder();

                foreach (var value in NotEqualsToInternal)
                {
                    string subExpression = String.Format("({0}{1})", VALUE_CAPTION, GetComparisonExpression(false, value));
                    if (expression.Length == 0)
                    {
                        expression.Append(subExpression);
                    }
                    else
                    {
                        expression.AppendFormat(" {0} {1}", OPERATOR_AND, subExpression);

                    }
                }

                // Not-equal parts are joined with AND, the same operator used between
                // sub-expressions, so no outer parentheses are needed.
                return expression.ToString();
            }

            return null;
        }

        /// <summary>
        /// Gets the greater or equal sub-expression.
        /// </summary>
        /// <returns>Expression representing greater or equal subexpression.</returns>
        /// <remarks>Uses 'GreaterThanOrEqual' property.</remarks>
        private string getGreaterThanOrEqualSubExpression()
        {
            if (GreaterThanOrEqualInternal != null)
            {
                return String.Format(CultureInfo.InvariantCulture, "({0} {1} {2})", VALUE_CAPTION, OPERATOR_GREATER_THAN_OR_EQUAL, GreaterThanOrEqualInternal);
            }
            return null;
        }

        /// <summary>
        /// Gets the less or equal sub-expression.
        /// </summary>
        /// <returns>Expression representing less or equal subexpression.</returns>
        /// <remarks>Uses 'LessThanOrEqual' property.</remarks>
        private string getLessThanOrEqualSubExpression()
        {
            if (LessThanOrEqualInternal != null)
            {
                return String.Format(CultureInfo.InvariantCulture, "({0} {1} {2})", VALUE_CAPTION, OPERATOR_LESS_THAN_OR_EQUAL, LessThanOrEqualInternal);
            }
            return null;
        }

        /// <summary>
        /// Appends the sub expression to the expression.
        /// </summary>
        /// <param name="subExpression">The sub expression.</param>
        /// <param name="expression">The expression.</param>
        private static void appendSubExpression(string subExpression, ref StringBuilder expression)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(expression, "expression");

            // Null or empty sub-expressions are skipped, so unset conditions leave no dangling
            // AND.
            if (!String.IsNullOrEmpty(subExpression))
            {
                if (expression.Length == 0)
                {
                    expression.Append(subExpression);
                }
                else
                {
                    expression.AppendFormat(" {0} {1}", OPERATOR_AND, subExpression);
                }
            }
        }
    }
}
