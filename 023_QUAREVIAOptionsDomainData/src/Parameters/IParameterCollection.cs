namespace QUAREVIA.Options.Domain.Data.Parameters
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides a readonly collection of properties (for example, VolatilityModel, PricingModel, EngineModel).
	/// </summary>
	/// <typeparam name="TParamCode">property code enumeration</typeparam>
	public interface IParameterCollection<TParamCode> : IEnumerable<IParameter<TParamCode>> where TParamCode : struct
	{
		/// <summary>
		/// Number of properties in the collection.
		/// </summary>
		int Count
		{
			get;
		}

		/// <summary>
		/// Presents collection's property with specified index.
		/// </summary>
		/// <param name="index">zero-based index of the property to present</param>
		/// <returns>property with the specified index.</returns>
		IParameter<TParamCode> this[int index]
		{
			// In ParameterCollection an index outside 0..Count-1 throws IndexOutOfRangeException
			// from the array.
			get;
		}

		/// <summary>
		/// Presents collection's property with the specified name.
		/// </summary>
		/// <param name="parameterName">name of the parameter to present</param>
		/// <returns>parameter with the specified name</returns>
		IParameter<TParamCode> this[string parameterName]
		{
			// In ParameterCollection a null name is rejected. A name that is not found throws
			// IndexOutOfRangeException rather than returning null.
			get;
		}
	}
}
