// Stands in for the DevExpress grid: the comparisons of a style format condition.
namespace DevExpress.XtraGrid
{
    /// <summary>How a format condition compares a cell value with its values.</summary>
    public enum FormatConditionEnum
    {
        /// <summary>Never met.</summary>
        None,

        /// <summary>The value equals Value1.</summary>
        Equal,

        /// <summary>The value differs from Value1.</summary>
        NotEqual,

        /// <summary>The value lies between Value1 and Value2.</summary>
        Between,

        /// <summary>The value lies outside Value1 to Value2.</summary>
        NotBetween,

        /// <summary>The value is less than Value1.</summary>
        Less,

        /// <summary>The value is greater than Value1.</summary>
        Greater,

        /// <summary>The value is at least Value1.</summary>
        GreaterOrEqual,

        /// <summary>The value is at most Value1.</summary>
        LessOrEqual
    }
}
