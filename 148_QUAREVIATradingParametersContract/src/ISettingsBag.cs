namespace QUAREVIA.Trading.ParametersContract
{
	/// <summary>
	/// Named settings of the parameters view that the host keeps between dialogs
	/// (for example which rows are expanded).
	/// </summary>
	public interface ISettingsBag
	{
		/// <summary>
		/// Value stored under <paramref name="propertyName"/>; null when none is stored.
		/// </summary>
		object this[string propertyName] { get; set; }
	}
}
