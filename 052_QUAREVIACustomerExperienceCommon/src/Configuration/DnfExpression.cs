using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>
    /// Disjunctive normal form representation of expression (http://en.wikipedia.org/wiki/Disjunctive_normal_form).
    /// </summary>
    [Serializable]
    public class DnfExpression
    {
        #region properties

        /// <summary>
        /// Gets list of all tokens of expression
        /// </summary>
        public List<DnfOperatorVariablePair> Elements
        {
            get { return _expression; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Verifies if the expression is valid (well-formed).
        /// </summary>
        /// <remarks>
        /// Raises exception if there is any problem with the expression - invalid order of operators, not defined and required variable etc.
        /// </remarks>
        public void Validate()
        {
            // Building the clause lists throws for an invalid operator after the first element,
            // which is what makes this a validation.
            buildListOfListOfDirectOrInversedVaribales();
        }

        #endregion
        #region private methods

        /// <summary>
        /// Gets the list of list of direct or inversed variables. Each of inner lists represents variables connected by 'AND'.
        /// </summary>
        /// <returns>List of inner lists.
        /// Inner list contains of pairs [bool, string] which represents information whether :to evaluate if variable is true (bool=true) or false (bool=false) with current field (variable)].</returns>
        private List<List<KeyValuePair<bool, string>>> buildListOfListOfDirectOrInversedVaribales()
        {
            List<List<KeyValuePair<bool, string>>> dnfVariables = new List<List<KeyValuePair<bool, string>>>();
            List<KeyValuePair<bool, string>> dnfVariablePart = new List<KeyValuePair<bool, string>>();

            if (_expression.Count == 0)
            {
                return new List<List<KeyValuePair<bool, string>>>();
            }

            DnfOperatorVariablePair currentPair = _expression[0];
            // The first element's operator only decides negation; OR, AND and their NOT forms all
            // start the first clause.
            if (currentPair.Operator == DnfOperator.NOT || currentPair.Operator == DnfOperator.ORNOT || currentPair.Operator == DnfOperator.ANDNOT)
            {
                dnfVariablePart.Add(new KeyValuePair<bool, string>(false, currentPair.Variable));
            }
            else
            {
                dnfVariablePart.Add(new KeyValuePair<bool, string>(true, currentPair.Variable));
            }

            for (int i = 1; i < _expression.Count; i++)
            {
                currentPair = _expression[i];
                if (currentPair.Operator == DnfOperator.AND)
                {
                    dnfVariablePart.Add(new KeyValuePair<bool, string>(true, currentPair.Variable));
                }
                else if (currentPair.Operator == DnfOperator.ANDNOT)
                {
                    dnfVariablePart.Add(new KeyValuePair<bool, string>(false, currentPair.Variable));
                }
                else if (currentPair.Operator == DnfOperator.OR)
                {
                    // An OR or ORNOT closes the current AND-clause and starts a new one, so the
                    // list is a sequence of AND-groups joined by OR.
                    dnfVariables.Add(dnfVariablePart);
                    dnfVariablePart = new List<KeyValuePair<bool, string>>();
                    dnfVariablePart.Add(new KeyValuePair<bool, string>(true, currentPair.Variable));
                }
                else if (currentPair.Operator == DnfOperator.ORNOT)
                {
                    dnfVariables.Add(dnfVariablePart);
                    dnfVariablePart = new List<KeyValuePair<bool, string>>();
                    dnfVariablePart.Add(new KeyValuePair<bool, string>(false, currentPair.Variable));
                }
                else
                {
                    // Any other operator, including NOT after the first position, fails
                    // verification.
                    QUAREVIAUtils.Verify(false, "Variable '{0}' has invalid operator '{1}'.", currentPair.Variable, currentPair.Operator);
                }
            }

            dnfVariables.Add(dnfVariablePart);

            return dnfVariables;
        }
        #endregion

        /// <summary>
        /// Evaluates filter expression.
        /// </summary>
        /// <param name="variablesWithTrueValues">Variables to evaluate as true (rest as false).</param>
        /// <returns><c>true</c> if the expression evaluates to true; otherwise, <c>false</c>.</returns>
        public bool Evaluate(IEnumerable<string> variablesWithTrueValues)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(variablesWithTrueValues, "variablesWithTrueValues");

            Dictionary<string, bool> allVariableValues = new Dictionary<string, bool>();
            foreach (string variableName in variablesWithTrueValues)
            {
                // Dictionary.Add throws on a duplicate variable name, so callers must pass each
                // true variable once.
                allVariableValues.Add(variableName, true);
            }

            // Variables not listed are treated as false rather than causing a lookup failure.
            return evaluate(allVariableValues, true);
        }

        /// <summary>
        /// Evaluates the filter function.
        /// </summary>
        /// <param name="values">All variables and their actual (current) values.</param>
        /// <param name="considerMissingValuesAsFalse">If set to <c>true</c> then the variable nout found in the <paramref name="values"/> are treated as <c>false</c>. Otherwise they result in exception</param>
        /// <returns>
        ///   <c>true</c> if evaluation returns true; otherwise, <c>false</c>.
        /// </returns>
        private bool evaluate(IDictionary<string, bool> values, bool considerMissingValuesAsFalse)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(values, "values");

            List<List<KeyValuePair<bool, string>>> dnfVariables = buildListOfListOfDirectOrInversedVaribales();
            QUAREVIAUtils.Verify(dnfVariables != null, "list must be non-null.");

            foreach (List<KeyValuePair<bool, string>> dnfVariablePart in dnfVariables)
            {
                // Empty clauses are skipped; an expression with no elements therefore evaluates to
                // false.
                if (dnfVariablePart.Count > 0)
                {
                    bool part = true;
                    foreach (KeyValuePair<bool, string> expressionValue in dnfVariablePart)
                    {
                        bool currentBoolValue;
                        if (considerMissingValuesAsFalse)
                        {
                            if (values.ContainsKey(expressionValue.Value))
                            {
                                currentBoolValue = values[expressionValue.Value];
                            }
                            else
                            {
                                currentBoolValue = false;
                            }
                        }
                        else
                        {
                            // Without the missing-as-false option an unknown variable throws
                            // KeyNotFoundException from the indexer.
                            currentBoolValue = values[expressionValue.Value];
                        }


                        if (expressionValue.Key == false)
                        {
                            currentBoolValue = !currentBoolValue;
                        }

                        if (currentBoolValue == false)
                        {
                            part = false;
                            // One false literal makes the whole AND-clause false, so the rest is
                            // not inspected.
                            break;
                        }        
                    }

                    if (part == true)
                    {
                        // The first true clause decides the OR, so later clauses are never
                        // evaluated.
                        return true;
                    }
                }
            }

            return false;
        }
        #region fields

        private readonly List<DnfOperatorVariablePair> _expression = new List<DnfOperatorVariablePair>();

        #endregion
        public override bool Equals(object obj)
        {
            DnfExpression right = obj as DnfExpression;
            if (right == null)
            {
                return false;
            }

            return CollectionsUtil.Equals(_expression, right._expression);
        }

        public override int GetHashCode()
        {
            // Constant hash, consistent with element-wise Equals but giving every instance the
            // same bucket.
            return 9;
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            foreach (List<KeyValuePair<bool, string>> innerList in this.buildListOfListOfDirectOrInversedVaribales())
            {
                StringBuilder inner = new StringBuilder();
                string notOperator = EnumUtil.GetEnumDescription(DnfOperator.NOT);
                string andOperator = EnumUtil.GetEnumDescription(DnfOperator.AND);
                string orOperator = EnumUtil.GetEnumDescription(DnfOperator.OR);
                
                foreach (KeyValuePair<bool, string> item in innerList)
                {
                    // Negated variables are wrapped, e.g. a AND NOT b OR c prints as "(a AND (NOT
                    // b)) OR (c)", assuming the descriptions are AND, NOT and OR.
                    string fieldToAppend = item.Key ? item.Value : String.Format("({0} {1})", notOperator, item.Value);
                    if(inner.Length == 0)
                    {
                        inner.Append(fieldToAppend);
                    }
                    else
                    {
                        inner.AppendFormat(" {0} {1}", andOperator, fieldToAppend);
                    }
                }

                // Every clause is parenthesized, even single-variable ones, so operator precedence
                // never depends on the reader.
                string wrappedInnerList = String.Format("({0})", inner);
                if(output.Length == 0)
                {
                    output.Append(wrappedInnerList);
                }
                else
                {
                    output.AppendFormat(" {0} {1}", orOperator, wrappedInnerList);
                }
            }

            return output.ToString();
        }
    }
}
