namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	public partial class FilterConfigurationBase
	{
		/// <summary>
		/// Gets the comparison of the filtered value with one "equals to" (<paramref name="equals"/>
		/// true) or "not equals" value, written after the value caption, e.g. " == 5".
		/// </summary>
		protected virtual string GetComparisonExpression(bool equals, object value)
		{
			return string.Format(" {0} {1}", equals ? "==" : "!=", value);
		}
	}
}
