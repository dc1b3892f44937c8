/*
 * Throttles performance counter reads and picks which concrete counter to build. GetValue returns
 * null until the configured refresh interval has passed since the last capture (or since
 * construction), then stamps the time and asks the subclass for a value. The factory builds a
 * MultiCounter only for the synthetic total instance name when the category has no real instance
 * of that name, and a SingleCounter otherwise.
 */
using System;
using System.Diagnostics;

using QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor
{
	#region CounterBase class

	internal abstract class CounterBase
	{
		#region Public members

		public CounterConfiguration Configuration
		{
			get { return _config; }
		}
		
		/// <summary>
		/// With TimeOfRefresh of 5 seconds, a call 3 seconds after the last capture returns null
		/// and a call at 5 seconds or later evaluates.
		/// </summary>
		public Nullable< double > GetValue( )
		{
			if ( !isReady( ) )
			{
				return null;
			}
			// Stamped before evaluation, so an exception thrown by EvaluateValue still delays the
			// next attempt by a full interval.
			_lastCaptureDataTime = DateTime.Now;
			return EvaluateValue( );
		}
		
		#endregion

		#region Protected members

		protected abstract double EvaluateValue( );
		#endregion

		#region Factory members
		public static CounterBase CreateCounter(CounterConfiguration setting)
		{
			QUAREVIAUtils.VerifyArgumentNotNull( setting, "setting" );
			// The name comparison ignores case, so "_total" also takes this branch.
			if ( String.Compare( CounterMetaDataProvider.SyntheticTotalInstance, setting.InstanceName, true ) == 0 )
			{
				var performanceObject = AgentContext.AdjustPerformanceCounter( setting.PerformanceObjectName );
				if ( !PerformanceCounterCategory.InstanceExists( setting.InstanceName, performanceObject ) )
				{
					return new MultiCounter( setting );
				}
			}

			return new SingleCounter( setting );
		}
		#endregion
		
		#region Private members

		private readonly CounterConfiguration _config;

		private DateTime _lastCaptureDataTime;

		private bool isReady( )
		{
			return ( DateTime.Now - _lastCaptureDataTime ) >= _config.TimeOfRefresh;
		}
		
		protected CounterBase( CounterConfiguration setting )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( setting, "setting" );
			_config = setting;
			// Starting the clock here makes the first GetValue return null until one refresh
			// interval has passed.
			_lastCaptureDataTime = DateTime.Now;
		}

		#endregion
	}

	#endregion
}
