namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// The class is added to the namespace to avoid conflict with System.Collections and QUAREVIA.Collections.Generic namespaces.
	/// </summary>
	public struct Pair<T>
	{
		#region Data members
		/// <summary>
		/// Immutable; default(Pair&lt;T&gt;) holds the default value in both fields.
		/// </summary>
		private readonly T _first;
		private readonly T _second;
		#endregion

		#region Properties
		public T First
		{
			get { return _first; }
		}

		public T Second
		{
			get { return _second; }
		}
		#endregion

		#region Constructors
		public Pair(T first, T second)
		{
			_first = first;
			_second = second;
		}
		#endregion
	}
}
