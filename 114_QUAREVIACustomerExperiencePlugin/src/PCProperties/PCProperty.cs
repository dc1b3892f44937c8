/*
 * A PC property read through WMI. It holds a namespace path, a class name and a property name, and
 * GetValues queries that class and yields one value for each instance returned.
 */
using System;
using System.Collections.Generic;
using System.Management;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
	[Serializable]
	public class PCProperty : PCPropertyBase
	{
		public string ManagementPath;

		public string ClassName;

		public string PropertyName;

		public PCProperty()
		{
		}

		/// <summary>
		/// A null configuration fails inside EnsureArgumentNotNull before any of its fields are
		/// read.
		/// </summary>
		public PCProperty(PCPropertyWmiValueConfiguration configuration)
			: this(QUAREVIAUtils.EnsureArgumentNotNull(configuration).Name, configuration.ManagementPath, configuration.ClassName, configuration.PropertyName)
		{
		}

		public PCProperty(string name, string managementPath, string className, string propertyName)
			: base(name)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(managementPath, "managementPath");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(className, "className");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(propertyName, "propertyName");

			ManagementPath = managementPath;
			ClassName = className;
			PropertyName = propertyName;
		}

		/// <summary>
		/// This is an iterator: the connection and query run only when the caller enumerates the
		/// result, so any errors surface in the caller's loop.
		/// </summary>
		public override IEnumerable<object> GetValues(PCPropertiesConfiguration configuration)
		{
			ManagementScope pcAgentManageScope = new ManagementScope(ManagementPath);
			pcAgentManageScope.Connect();

			// Builds, for example, "SELECT Name FROM CIM_Processor", with both names inserted
			// exactly as configured.
			var oq = new ObjectQuery(String.Format("SELECT {0} FROM {1}", PropertyName, ClassName));
			var searcher = new ManagementObjectSearcher(pcAgentManageScope, oq);

			// An instance whose value is null yields "(null)", and a query with no instances
			// yields a single "(null)", so a query that succeeds yields at least one value.
			bool nullResult = true;
			foreach (ManagementObject queryObj in searcher.Get())
			{
				nullResult = false;
				if (queryObj[PropertyName] != null)
				{
					yield return queryObj[PropertyName];
				}
				else
				{
					yield return "(null)";
				}
			}

			if (nullResult)
			{
				yield return "(null)";
			}
		}
	}
}
