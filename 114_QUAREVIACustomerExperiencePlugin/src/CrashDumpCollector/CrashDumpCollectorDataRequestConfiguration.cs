using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	/// <summary>
	/// Configuration for crash dumps collection data request.
	/// </summary>
	[Serializable]
	public class CrashDumpCollectorDataRequestConfiguration : CrashDumpCollectorConfigurationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorDataRequestConfiguration"/> class.
		/// </summary>
		public CrashDumpCollectorDataRequestConfiguration ()
		{
		}

		/// <summary>
		/// Sets default crash dump collection.
		/// </summary>
		public override void SetDefaultDataRequestConfiguration ()
		{
			// The base call runs first so the default locations are added to whatever state it
			// leaves, not replaced by it.
			base.SetDefaultDataRequestConfiguration ();
			// Every call appends the three defaults again; calling it twice on one instance
			// duplicates them.
			Items.AddRange (CreateDefaultLocations ());
		}

		/// <summary>
		/// Configuration name (identifier within its application).
		/// Basically, the name makes sense for internal usage only.
		/// Other pieces of software should use type identifiers if exist or even type names themselves
		/// to distinguish different configurations.
		/// </summary>
		[Browsable (false)]
		public override string Name
		{
			get
			{
				// A null Name and empty attributes mark a data request configuration, which is
				// identified by its type rather than by a name.
				return null;
			}
		}

		/// <summary>
		/// User defined behavioral attributes of a data element.
		/// </summary>
		[Browsable (false)]
		public override DataElementAttributes Attributes
		{
			get
			{
				return 0;
			}
		}
	}
}
