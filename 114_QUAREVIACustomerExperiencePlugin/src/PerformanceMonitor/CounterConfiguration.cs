/*
 * Lists Windows performance counter categories, instances and counter names for the configuration
 * editors, and holds the settings for one captured counter. Each listing method returns a sorted
 * array and, on a missing category or any exception, logs a warning and returns an empty array.
 * GetInstancesWithTotal adds the synthetic total entry when a category has none of the known total
 * instance names, and CounterBase.CreateCounter later recognises that same entry to decide whether
 * to aggregate. CounterConfiguration validates its required fields in its setters and again
 * through the collection-item validator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Events;

using QUAREVIA.Framework.Core.Utility;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor
{
	#region CounterMetaDataProvider class

	public static class CounterMetaDataProvider
	{
		#region Public members

		/// <summary>
		/// Instance names treated as an existing total; if any is present in a category, no
		/// synthetic total is offered.
		/// </summary>
		public static readonly string[ ] InstancesTotal = { "_Total", "__Total__", "_Global_", "Total" };
		
		/// <summary>
		/// Also one of InstancesTotal, so a category that really has "_Total" is read as a single
		/// counter.
		/// </summary>
		public static readonly string SyntheticTotalInstance = "_Total";
		
		public static string[ ] GetCategories( )
		{
			try
			{
				var result = new List<string>();
				foreach ( PerformanceCounterCategory category in PerformanceCounterCategory.GetCategories( ) )
				{
					result.Add(category.CategoryName);
				}	
				result.Sort( );
				return result.ToArray( );			
			}
			catch ( Exception ex )
			{
				Log.Warn( ex, "Failed to retrieve performance counter category list.");
				return new string[ 0 ];
			}
		}

		/// <summary>
		/// Returns an empty array for a null or empty name before touching the performance counter
		/// API.
		/// </summary>
		public static string[ ] GetInstances( string categoryName )
		{
			try
			{		
				if ( String.IsNullOrEmpty( categoryName ) || !PerformanceCounterCategory.Exists( categoryName ) )
				{
					return new string[ 0 ];
				}

				var category = new PerformanceCounterCategory( categoryName );
				
				var instances = new List<string>(category.GetInstanceNames( ));
				instances.Sort( );
				return instances.ToArray( );
			}
			catch ( Exception ex )
			{
				Log.Warn( ex, "Failed to retrieve performance counter instance name list for category '{0}'.", categoryName );
				return new string[ 0 ];
			}
		}
		
		/// <summary>
		/// Example: a category with instances "a" and "b" and none of the InstancesTotal names
		/// yields "_Total", "a", "b". A category with no instances yields an empty array and gets
		/// no synthetic entry.
		/// </summary>
		public static string[ ] GetInstancesWithTotal( string categoryName )
		{
			var instances = GetInstances( categoryName );
			if ( instances.Length == 0 )
			{
				return instances;
			}

			// Every known total name is checked, and finding any one of them clears the flag.
			var isTotalOnlySupported = true;
			foreach ( var counterInstance in InstancesTotal )
			{
				if ( PerformanceCounterCategory.InstanceExists( counterInstance, categoryName ) )
				{
					isTotalOnlySupported = false;
				}
			}

			if ( isTotalOnlySupported )
			{
				// The synthetic entry goes first so it sorts ahead of the real, already sorted
				// instances.
				var instancesWithTotal = new string[ instances.Length + 1 ];
				instancesWithTotal[ 0 ] = SyntheticTotalInstance;
				instances.CopyTo( instancesWithTotal, 1 );
				return instancesWithTotal;
			}

			return instances;
		}

		/// <summary>
		/// For a multi-instance category the counter set is read from the first instance; a
		/// category without instances is queried directly.
		/// </summary>
		public static string[ ] GetCounters( string categoryName )
		{
			try
			{
				if ( String.IsNullOrEmpty( categoryName ) || !PerformanceCounterCategory.Exists( categoryName ) )
				{
					return new string[ 0 ];
				}

				var category = new PerformanceCounterCategory( categoryName );

				string[ ] instanceNames = category.GetInstanceNames( );
				// Reading counters through an instance is needed because a multi-instance category
				// rejects a counter query made without one.
				PerformanceCounter[ ] counters = ( instanceNames.Length == 0 ) ? category.GetCounters( ) :
																				 category.GetCounters( instanceNames[ 0 ] );

				var counterNames = new List<string>(counters.Length);
				foreach ( var counter in counters )
				{
					counterNames.Add(counter.CounterName);
				}

				counterNames.Sort( );
				return counterNames.ToArray( );
			}
			catch ( Exception ex )
			{
				Log.Warn( ex, "Failed to retrieve performance counter name list for category '{0}'.", categoryName );
				return new string[ 0 ];
			}
		}

		#endregion
	}

	#endregion

	#region CounterConfiguration class

	/// <summary>
	/// Serializable settings for one counter, edited in the UI through the designer types named in
	/// the attributes.
	/// </summary>
	[Serializable]
	[Editor( "QUAREVIA.CustomerExperience.Center.Design.CounterConfigurationEditor, QUAREVIA.CustomerExperience.Center",
			 "QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls" )]
	public class CounterConfiguration : IEditableCollectionItemValidator
	{
		#region Public members

		[DisplayName( "Capture Element" )]
		[Description( "Name of capture element. Can be used as data source for studies/conditions/condition alerts." )]
		[Category( "Input/output" )]
		public string Name
		{
			get { return _name; }
			set
			{
				QUAREVIAUtils.VerifyArgument( !String.IsNullOrEmpty( value ), "Capture element name cannot be empty." );
				_name = value;
			}
		}

		[DisplayName( "Performance Object" )]
		[Description( "Performance object name of counter." )]
		[Category( "Input/output" )]
		[Editor( "QUAREVIA.CustomerExperience.Center.Design.CounterCategoryInputEditor, QUAREVIA.CustomerExperience.Center",
				 "QUAREVIA.Framework.UI.WebControls.WebUITextControlEditor, QUAREVIA.Framework.UI.WebControls" )]
		public string PerformanceObjectName
		{
			get { return _performanceObjectName; }
			set
			{
				QUAREVIAUtils.VerifyArgument( !String.IsNullOrEmpty( value ), "Performance object name cannot be empty." );
				_performanceObjectName = value;
			}
		}
		
		[DisplayName( "Counter" )]
		[Description( "Name of counter." )]
		[Category( "Input/output" )]
		[Editor( "QUAREVIA.CustomerExperience.Center.Design.CounterInputEditor, QUAREVIA.CustomerExperience.Center",
				 "QUAREVIA.Framework.UI.WebControls.WebUITextControlEditor, QUAREVIA.Framework.UI.WebControls" )]
		public string CounterName
		{
			get { return _counterName; }
			set
			{
				QUAREVIAUtils.VerifyArgument( !String.IsNullOrEmpty( value ), "Counter name cannot be empty." );
				_counterName = value;
			}
		}

		[DisplayName( "Instance" )]
		[Description( "Instance name of counter." )]
		[Category( "Input/output" )]
		[Editor( "QUAREVIA.CustomerExperience.Center.Design.CounterInstanceInputEditor, QUAREVIA.CustomerExperience.Center",
				 "QUAREVIA.Framework.UI.WebControls.WebUITextControlEditor, QUAREVIA.Framework.UI.WebControls" )]
		public string InstanceName
		{
			get { return _instanceName; }
			set { _instanceName = value; }
		}

		[DisplayName( "Time of Refresh" )]
		[Description( "Time interval between two captures of information." )]
		public SerializableTimeSpan TimeOfRefresh
		{
			get { return _timeOfRefresh; }
			set
			{
				// Rejects null and a zero interval, so a refresh interval must be set to a
				// non-zero value.
				QUAREVIAUtils.VerifyArgument( value != null && value != TimeSpan.Zero, "Time of refresh cannot be empty." );
				_timeOfRefresh = value;
			}
		}

		public CounterConfiguration()
		{
		}

		/// <summary>
		/// Goes through the validating setters, so an empty name, object or counter throws here
		/// just as it would on assignment.
		/// </summary>
		internal CounterConfiguration( string name, string performanceObjectName, string counterName, string instanceName, TimeSpan? timeOfRefresh )
		{
			Name = name;
			PerformanceObjectName = performanceObjectName;
			CounterName = counterName;
			InstanceName = instanceName;
			TimeOfRefresh = timeOfRefresh == null ? null : ( SerializableTimeSpan )timeOfRefresh.Value;
		}

		public override string ToString( )
		{
			return String.Format( "Name:{0},Object:{1},Counter:{2},Instance:{3}", Name, PerformanceObjectName, CounterName, InstanceName );
		}

		#endregion

		#region IEditableCollectionItemValidator implementation

		/// <summary>
		/// InstanceName and TimeOfRefresh are not checked, so an item can pass validation with no
		/// instance name.
		/// </summary>
		bool IEditableCollectionItemValidator.IsValid
		{
			get
			{
				return !String.IsNullOrEmpty( _name ) && !String.IsNullOrEmpty( _performanceObjectName ) && !String.IsNullOrEmpty( _counterName );
			}
		}

		bool IEditableCollectionItemValidator.IsNew
		{
			get { return _isNew; }
			set { _isNew = value; }
		}

		#endregion

		#region Private members

		private string _name;
		private string _performanceObjectName;
		private string _counterName;
		private string _instanceName;
		/// <summary>
		/// Stored as TimeSpan while the property exposes SerializableTimeSpan, with conversion done
		/// in the getter and setter.
		/// </summary>
		private TimeSpan _timeOfRefresh;
		private bool _isNew;

		#endregion
	}

	#endregion
}
