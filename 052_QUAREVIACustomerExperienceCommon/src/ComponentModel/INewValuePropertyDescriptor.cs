namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
	/// <summary>
	/// Marks the property descriptor of the trailing "(new)" row of an editable collection, the
	/// row through which a value is added rather than an element edited.
	/// </summary>
	public interface INewValuePropertyDescriptor
	{
	}
}
