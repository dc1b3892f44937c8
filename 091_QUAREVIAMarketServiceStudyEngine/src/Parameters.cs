#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Immutable parameters collection, holds parameters sorted by name.
	/// Contains a set of convenient functionality for comparing parameters with each other, searching parameters 
	/// by name etc.
	/// </summary>
	public sealed class Parameters : IEnumerable<Parameter>
	{
		/// <summary>
		/// Parameters collection sorted by parameter name.
		/// </summary>
		readonly List<Parameter> _parameters;

		/// <summary>
		/// Comparer by parameter name.
		/// </summary>
		static readonly ParametersComparerByName _comparer = new ParametersComparerByName();

		#region Constructor

		/// <summary>
		/// Initialize an instance of <c>Parameters</c> class as a deep copy of another one.
		/// </summary>
		/// <param name="parameters"><c>Parameters</c> object to copy from.</param>
		public Parameters(Parameters parameters)
			: this(parameters._parameters, false)
		{
		}

		/// <summary>
		/// Initializes an instance of <c>Parameters</c> list from collection initializing it with <c>Parameter</c> copies.
		/// </summary>
		/// <param name="parameters">Collection of <c>Parameter</c> objects to copy from.</param>
		public Parameters(IList<Parameter> parameters)
			: this(parameters, true)
		{
		}

		/// <summary>
		/// Initializes an instance of <c>Parameters</c> list from collection initializing it with <c>Parameter</c> copies.
		/// </summary>
		/// <param name="parameters">Collection of <c>Parameter</c> objects to copy from.</param>
		/// <param name="needToSort">Defines whether need to sort <paramref name="parameters"/> list or it's sorted.</param>
		Parameters(IList<Parameter> parameters, bool needToSort)
		{		
			QUAREVIAUtils.VerifyArgumentNotNull(parameters, "parameters");
			
			// Each element is copied, so changing a Value in the source later does not reach this
			// collection, and the reverse holds too.
			_parameters = new List<Parameter>(parameters.Count);
			for (int i = 0; i < parameters.Count; ++i)
				_parameters.Add(new Parameter(parameters[i]));

			// Lookups and CompareContent need the list sorted by name. Sorting is skipped only
			// when the source is another Parameters list, which is already in that order.
			// List.Sort is unstable, so duplicate names end up in no fixed order.
			if(needToSort)
				_parameters.Sort(_comparer);
		}
		#endregion

		/// <summary>
		/// Gets the number of elements in the <see cref="Parameters"/>.
		/// </summary>
		public int Length 
		{
			[DebuggerStepThrough] 
			get { return _parameters.Count; }
		}

		/// <summary>
		/// Gets item of the <see cref="Parameters"/> by its index.
		/// </summary>
		public Parameter this[int index] 
		{
			[DebuggerStepThrough] 
			get { return _parameters[index]; }
		}

		/// <summary>
		/// Gets item of the <see cref="Parameters"/> by its name.
		/// </summary>
		public Parameter this[string parameterName]
		{
			get 
			{
				Parameter result = FindParameter(parameterName);
				if (null == result)
					throw new ArgumentOutOfRangeException("parameterName", parameterName, 
						"The parameter with specified name is absent in the parameter collection.");

				return result;
			}
		}

		/// <summary>
		/// Searches parameter by name.
		/// </summary>
		/// <param name="parameterName">name of the parameter.</param>
		/// <returns>parameter with name parameterName if such parameter found, null otherwise.</returns>
		public Parameter FindParameter(string parameterName)
		{
			// This probe only carries the name for the comparer. Its value, class and type are
			// never read.
			Parameter parameter = new Parameter(parameterName, null, ParameterClass.Other, ParameterType.Other);
			// BinarySearch only works because the list was sorted with the same comparer. A
			// negative result means the name is absent. With duplicate names, any one of them may
			// come back.
			int result = _parameters.BinarySearch(parameter, _comparer);
			if (result < 0)
				return null;

			return _parameters[result];
		}

		/// <summary>
		/// Compares the content of current object with specified parameters.
		/// </summary>
		/// <param name="parameters">Parameters object to compare with the current one.</param>
		/// <param name="ignoreInputParameters">Set <c>true</c> to ignore input parameters in comparison.</param>
		/// <param name="ignoreDisplayParameters">Set <c>true</c> to ignore display parameters in comparison.</param>
		/// <returns><c>true</c> if <paramref name="parameters"/> the same, <c>false</c> otherwise.</returns>
		public bool CompareContent(Parameters parameters, bool ignoreInputParameters, bool ignoreDisplayParameters)
		{
			// Elements are paired by index. This is only valid because both lists are sorted by
			// name, so equal name sets line up.
			if (Length != parameters.Length)
				return false;

			for (int i = 0; i < Length; ++i)
			{
				Parameter first = parameters[i];
				Parameter second = _parameters[i];
				// The ignore flags are read from the argument's parameter, not this collection's.
				if (ignoreInputParameters && first.IsInput)
					continue;
				if (ignoreDisplayParameters && first.IsDisplay)
					continue;
				// Names and values match ignoring case. The sort and lookup comparer does not
				// ignore case.
				if (!first.Equals(second))
					return false;
			}

			return true;
		}
		
		/// <summary>
		/// Compares the content of current object with specified parameters.
		/// </summary>
		/// <param name="parameters">Parameters object to compare with the current one.</param>
		/// <returns><c>true</c> if <paramref name="parameters"/> the same, <c>false</c> otherwise.</returns>
		public bool CompareContent(Parameters parameters)
		{
			return CompareContent(parameters, false, false);
		}

		/// <summary>
		/// Deep copy of current object.
		/// </summary>
		public Parameters Clone()
		{
			// The list is already sorted, so the copy skips sorting.
			return new Parameters(_parameters, false);
		}

		/// <summary>
		/// Copies values of parameters specified from existing parameters set by name.
		/// </summary>
		/// <param name="parameters">parameters to copy values from.</param>
		/// <exception cref="ArgumentOutOfRangeException">Is thrown if parameter with specified name is not found.</exception>
		public void CopyParameterValues(Parameters parameters)
		{
			// Values of the stored parameters are changed in place. If a name is missing, the
			// exception comes after the earlier values have already been copied.
			foreach (Parameter p in parameters)
				this[p.Name].Value = p.Value;
		}
		#region IEnumerable<Parameter> Members
		/// <inheritdoc/>
		public IEnumerator<Parameter> GetEnumerator()
		{
			return _parameters.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region Private ParametersComparerByName

		/// <summary>
		/// <c>Parameter</c> comparer by the parameter name.
		/// </summary>
		private sealed class ParametersComparerByName: IComparer<Parameter>
		{
			/// <inheritdoc/>
			public int Compare(Parameter firstParameter, Parameter secondParameter)
			{
				// The two-argument string.Compare uses the current culture and is case-sensitive.
				// Sort order and lookups therefore depend on the thread culture when each one
				// runs.
				return string.Compare(firstParameter.Name, secondParameter.Name);
			}
		}
		#endregion
	}
}
