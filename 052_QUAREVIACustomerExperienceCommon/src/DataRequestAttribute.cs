/*
 * Method attribute that carries a request name, ID and configuration type, allowed once per method
 * and not inherited. The constructor rejects a null or empty name and a null type, but unlike
 * DataRequest it does not check the type for a parameterless constructor.
 */
using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public class DataRequestAttribute : Attribute
	{
		#region Private Members
		private readonly string _name;
		private readonly int _id;
		private readonly Type _configurationType; 
		#endregion

		#region Constructors
		public DataRequestAttribute(string name, int id, Type configurationType)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
			QUAREVIAUtils.VerifyArgumentNotNull(configurationType, "configurationType");
	
			_name = name;
			_id = id;
			_configurationType = configurationType;
		} 
		#endregion

		#region Properties
		public string Name
		{
			get { return _name; }
		}

		public int ID
		{
			get { return _id; }
		}

		public Type ConfigurationType
		{
			get { return _configurationType; }
		} 
		#endregion
	}
}
