// Stands in for the DevExpress grid: an appearance applied to the cells or rows whose value meets a condition.
using System;
using System.Collections;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// An appearance applied where the value of <see cref="Column"/> meets <see cref="Condition"/>:
    /// to that column's cell, or to the whole row when <see cref="ApplyToRow"/> is set.
    /// </summary>
    public class StyleFormatCondition
    {
        /// <summary>The column whose value is tested.</summary>
        public GridColumn Column { get; set; }

        /// <summary>Whether the appearance goes to every cell of the row.</summary>
        public bool ApplyToRow { get; set; }

        /// <summary>The comparison.</summary>
        public FormatConditionEnum Condition { get; set; }

        /// <summary>The first value compared with.</summary>
        public object Value1 { get; set; }

        /// <summary>The second value, for the ranges.</summary>
        public object Value2 { get; set; }

        /// <summary>The appearance applied where the condition is met.</summary>
        public AppearanceObjectEx Appearance { get; } = new AppearanceObjectEx();

        /// <summary>Whether a cell value meets the condition.</summary>
        internal bool IsFit(object value)
        {
            switch (Condition)
            {
                case FormatConditionEnum.Equal:
                    return compare(value, Value1) == 0;
                case FormatConditionEnum.NotEqual:
                    return compare(value, Value1) != 0;
                case FormatConditionEnum.Less:
                    return compare(value, Value1) < 0;
                case FormatConditionEnum.Greater:
                    return compare(value, Value1) > 0;
                case FormatConditionEnum.LessOrEqual:
                    return compare(value, Value1) <= 0;
                case FormatConditionEnum.GreaterOrEqual:
                    return compare(value, Value1) >= 0;
                case FormatConditionEnum.Between:
                    return compare(value, Value1) >= 0 && compare(value, Value2) <= 0;
                case FormatConditionEnum.NotBetween:
                    return compare(value, Value1) < 0 || compare(value, Value2) > 0;
                default:
                    return false;
            }
        }

        /// <summary>Compares a cell value with a condition value, converting the condition value to the cell value's type where it can.</summary>
        private static int compare(object value, object conditionValue)
        {
            if (value is DBNull)
                value = null;
            if (conditionValue is DBNull)
                conditionValue = null;
            if (value == null || conditionValue == null)
                return value == null && conditionValue == null ? 0 : value == null ? -1 : 1;
            if (value.GetType() != conditionValue.GetType())
            {
                try
                {
                    conditionValue = value.GetType().IsEnum
                        ? Enum.ToObject(value.GetType(), conditionValue)
                        : Convert.ChangeType(conditionValue, value.GetType());
                }
                catch (Exception)
                {
                    return string.CompareOrdinal(value.ToString(), conditionValue.ToString());
                }
            }
            return Comparer.Default.Compare(value, conditionValue);
        }
    }
}
