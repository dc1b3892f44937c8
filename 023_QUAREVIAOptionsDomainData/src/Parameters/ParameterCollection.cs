namespace QUAREVIA.Options.Domain.Data.Parameters
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
    using QUAREVIA.Framework.Core.Utility;
	/// <summary>
	/// Provides a readonly collection of parameters.
	/// </summary>
	/// <typeparam name="TParamCode">parameter code enumeration</typeparam>
	public sealed class ParameterCollection<TParamCode> : IParameterCollection<TParamCode> where TParamCode : struct
	{
		private readonly IParameter<TParamCode>[] _parameters;

		/// <summary>
		/// Creates an instance of the parameter collection.
		/// </summary>
		/// <param name="parameters">params collection</param>
		public ParameterCollection(ICollection<IParameter<TParamCode>> parameters)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(parameters, "parameters");
			// Copies into a new array, so later changes to the passed collection do not affect
			// this one. The parameter objects are shared, so their values can still change. Empty
			// input gives Count 0.
			_parameters = new IParameter<TParamCode>[parameters.Count];
			parameters.CopyTo(_parameters, 0);
		}

		/// <summary>
		/// Number of properties in the collection.
		/// </summary>
		public int Count
		{
			get { return _parameters.Length; }
		}

		/// <summary>
		/// Presents collection's parameter with specified index.
		/// </summary>
		/// <param name="index">index of the parameter to present</param>
		/// <returns>parameter with the specified index.</returns>
		public IParameter<TParamCode> this[int index]
		{
			get
			{
				return _parameters[index];
			}
		}

		/// <summary>
		/// Presents collection's parameter with the specified name.
		/// </summary>
		/// <param name="parameterName">name of the parameter to present</param>
		/// <returns>parameter with the specified name</returns>
		public IParameter<TParamCode> this[string parameterName]
		{
			get
			{
				QUAREVIAUtils.VerifyArgumentNotNull(parameterName, "parameterName");

				// Linear search. With duplicate names the first in input order wins, and the
				// comparison is ordinal and case-sensitive.
				for (int i = 0; i < _parameters.Length; ++i)
				{
					if (_parameters[i].Name == parameterName)
					{
						return _parameters[i];
					}
				}

				throw new IndexOutOfRangeException(String.Format("Collection does not contain item with name {0}.", parameterName));
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>an enumerator that iterates through the collection</returns>
		public IEnumerator<IParameter<TParamCode>> GetEnumerator()
		{
			// Yields the copied array in input order. Enumeration runs lazily, one parameter per
			// MoveNext.
			foreach (IParameter<TParamCode> parameter in _parameters)
			{
				yield return parameter;
			}
		}

		/// <summary>
		/// Returns a non-generic enumerator that iterates through the collection.
		/// </summary>
		/// <returns>an enumerator that iterates through the collection</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
