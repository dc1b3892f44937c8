using System;
using System.IO;
using System.Threading;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.BITS;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.ICSupportTools.Common;
using System.Runtime.InteropServices;
using Thread = System.Threading.Thread;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// This class represents agent context shared across all IC support tools.
	/// </summary>
	public static class AgentContext
	{
		/// <summary>
		/// Instance-dependent names are cut to this length, the Windows MAX_PATH value.
		/// </summary>
		private const int MAX_PATH = 260;
		/// <summary>
		/// Initializes <see cref="AgentContext"/>.
		/// </summary>
		public static void Initialize(string logDirectory, string workDirectory, string artifactDirectory, string dataOperationMode)
		{
			// Each call overwrites the previous values. The data operation mode is not checked and
			// may be null.
			_logDirectory = logDirectory.EnsureArgumentNotNullOrEmpty("logDirectory");
			_workDirectory = workDirectory.EnsureArgumentNotNullOrEmpty("workDirectory");
			_artifactDirectory = artifactDirectory.EnsureArgumentNotNullOrEmpty("artifactDirectory");
			// Example: work directory "D:\Work" gives "D:\Work\BitsJobsFiles".
			_bitsTempDirectory = Path.Combine(_workDirectory, BitsJobsFilesDirectoryName);
			_dataOperationMode = dataOperationMode;
			_isInitialized = true;
		}
		
		private static void verifyInitialized()
		{
			QUAREVIAUtils.Verify(_isInitialized, "AgentContext is not initialized.");
		}
		
		/// <summary>
		/// Gets the log directory.
		/// </summary>
		/// <value>The log directory.</value>
		public static string LogDirectory
		{
			get 
			{ 
				// The directory getters throw until Initialize has been called once.
				verifyInitialized();
				return _logDirectory;
			}
		}

		/// <summary>
		/// Gets the IC work directory.
		/// </summary>
		/// <value>The work directory.</value>
		public static string WorkDirectory
		{
			get
			{
				verifyInitialized();
				return _workDirectory;
			}
		}

		/// <summary>
		/// Gets the IC artifact directory.
		/// </summary>
		/// <value>The artifact directory.</value>
		public static string ArtifactDirectory
		{
			get
			{
				verifyInitialized();
				return _artifactDirectory;
			}
		}
		
		/// <summary>
		/// Gets the directory where temporary files reside.
		/// </summary>
		/// <value>The BITS jobs temporary files directory.</value>
		public static string BitsTemporaryDirectory
		{
			get
			{
				verifyInitialized();
				return _bitsTempDirectory;
			}
		}
		
		/// <summary>
		/// Gets the <see cref="BrandingHelper"/> instance.
		/// </summary>
		public static BrandingHelper Branding
		{
			get
			{
				// Branding is initialized lazily on first access rather than in Initialize, so it
				// works without Initialize.
				if (!BrandingHelper.Instance.Initialized)
				{
					BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new IcSupportIniFileAccessor());
				}
				
				return BrandingHelper.Instance;
			}
		}
		
		/// <summary>
		/// Get unique tag to be used in references that are based on application instance name 
		/// (for allowing parallel execution of multiple instances of the same application).
		/// </summary>
		public static string GetAppInstanceTag()
		{
			// The tag is empty unless the command line selects the ZALLABEX account system, in which
			// case names stay unchanged.
			return (Util.GetAgentAccountSystemFromCommandLine() == AccountSystem.ZALLABEX) ? ICUtil.GetZallabexAppInstanceTag() : string.Empty;
		}

		/// <summary>
		/// Gets the name of the custom named auto reset event.
		/// Name will be based on application instance name 
		/// (for allowing parallel execution of multiple instances of the same application).
		/// </summary>
		public static string GetAgentStopRequestedWaitHandleName()
		{
			// Computed once and cached in a static field, so a later change of the instance tag is
			// not reflected.
			if (string.IsNullOrEmpty(_agentStopRequestedWaitHandleName))
			{
				_agentStopRequestedWaitHandleName = MakeInstanceDependentName("CustomerExperienceAgentStopRequestedWaitHandleName");
			}
			return _agentStopRequestedWaitHandleName;
		}

		/// <summary>
		/// Gets the name of the custom named mutex.
		/// Name will be based on application instance name 
		/// (for allowing parallel execution of multiple instances of the same application).
		/// </summary>
		public static string GetCrashDumpCollectionMutexName()
		{
			if (string.IsNullOrEmpty(_crashDumpCollectionMutexName))
			{
				_crashDumpCollectionMutexName = MakeInstanceDependentName("CrashDumpCollection");
			}
			return _crashDumpCollectionMutexName;
		}

		/// <summary>
		/// Adjusts performance counter, optionally applying instance name to it.
		/// </summary>
		public static string AdjustPerformanceCounter(string name)
		{
			const string instanceDependentCountersNamesPrefix = "QUAREVIA.IC";
			// Ordinal, case-sensitive prefix test. Other names are returned as given, and a null
			// name throws.
			if (!name.StartsWith(instanceDependentCountersNamesPrefix, StringComparison.Ordinal))
			{
				return name;
			}

			return MakeInstanceDependentName(name);
		}

		/// <summary>
		/// Makes instance-dependent name (for allowing parallel execution of multiple instances of the same application).
		/// </summary>
		public static string MakeInstanceDependentName(string name)
		{
			var suffix = GetAppInstanceTag();
			// Backslashes are replaced because Windows object names treat them as namespace
			// separators. Example: name "CrashDumpCollection" with tag "A\B" gives
			// "CrashDumpCollection-A_B".
			var resultName = (string.IsNullOrEmpty(suffix) ? name : (name + '-' + suffix)).Replace('\\', '_');
			// Longer results are cut to MAX_PATH characters.
			return resultName.SafeSubstring(0, MAX_PATH);
		}

		/// <summary>
		/// Gets data operation mode agent was started with.
		/// </summary>
		public static string DataOperationMode
		{
			get
			{
				verifyInitialized();
				return _dataOperationMode;
			}
		}
		
		/// <summary>
		/// Readonly rather than const, so other assemblies read the value at run time.
		/// </summary>
		public static readonly int CeCenterConnectionLossThreshold = 3; //number of consecutive web service call failures after which CE Agent will consider its connection to CE center lost

		/// <summary>	ZALLABEX exit wait handle name. </summary>
		public static readonly string ZallabexExitWaitHandleName = String.Format("CEAgent_ZALLABEXWaitHandle-{0}", Guid.NewGuid());
		private const string BitsJobsFilesDirectoryName = "BitsJobsFiles";

		private static bool _isInitialized;
		private static string _logDirectory;
		private static string _workDirectory;
		private static string _bitsTempDirectory;
		private static string _artifactDirectory;

		private static string _agentStopRequestedWaitHandleName;
		private static string _crashDumpCollectionMutexName;
		private static string _dataOperationMode;
	}
}
