using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	/// <summary>
	/// Common configuration for 'Crash Dump Collector' plug-in.
	/// </summary>
	[Serializable]
	public sealed class CrashDumpCollectorCommonConfiguration : BaseComponentConfiguration
	{
		#region Constructors-and-Destructor...

		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorCommonConfiguration"/> class.
		/// </summary>
		public CrashDumpCollectorCommonConfiguration ()
		{
			// Defaults for every analysis and notification setting; a deserialized instance
			// overwrites them with stored values, so changing a default only affects
			// configurations that never stored that member.
			CQGenieSearchStringMaxLength = 512;
			InvalidCallstackPercentageThreshold = 20;
			DefaultDsiCallstackSearchFunctionNumber = 3;

			// Two hours is deliberate: a single debugger operation on a large dump with symbols
			// still downloading can run that long, and a shorter value aborts it.
			CrashDumpCommandTimeout = TimeSpan.FromHours (2);

			LocalSymbolCachePath = @"C:\SymbolCache";
			// Only the symbol store list gets a default; SymbolPaths stays null until configured.
			SymbolStorePaths = @"http://msdl.microsoft.com/download/symbols";
			ReloadSymbols = true;
			SymbolNoisyMode = false;

			// Each list is one mask per line; '*' after the module prefix matches every function
			// in that module.
			IgnoredFunctionsAtManagedCallstackTop = @"quarevia!<Module>._WinMainCRTStartup()";
			IgnoredFunctionsAtManagedCallstackBottom = "";

			// Frames matching these masks are skipped at the top of a native stack so the reported
			// frame is the first one outside system, runtime and logging code.
			IgnoredFunctionsAtNativeCallstackTop =
				@"ntdll!*
clr!*
user32!*
mfc110u!*
exe_trace!*
kernel32!*
KERNELBASE!*
quarevia!NToollibMain::LogErrorInfo
bad_dump!missing_teb
";
			// The trailing line break is kept so that one more mask can be appended on its own
			// line without joining the previous entry.
			IgnoredFunctionsAtNativeCallstackBottom =
				@"ntdll!*
msvcr90!*
kernel32!*
user32!*
msvcr100!*
msvcr110!*
msvcr120!*
mscoreei!*
mscoree!*
mscorwks!*
clr!*
combase!*
System_Windows_Forms_ni
Microsoft_VisualBasic_ni
mscorlib_ni
";
			AfterAnalysisCommands = "lm";

			// Identical user messages within one day are suppressed, so a crash that repeats does
			// not flood the user.
			ZallabexUserMessageDuplicateTimeout = TimeSpan.FromDays (1);
			// The format takes exactly one argument, {0}; adding another placeholder without
			// supplying a value makes string formatting throw.
			GuiltyThirdPartyModulesUserMessageFormat =
				"Currently, the QUAREVIA application is unstable and experiencing some issues when working with '{0}' applications, " +
				"please contact your system administrator for assistance.";

			UseKcCommandForInvalidCallstackAnalysis = true;
			UseKcCommandForCallstackAnalysisWithFunctions = "heap_corruption";
			// The lookbehind starts the match right after 'Call Site', a '#', or a blank line, and
			// [\s\S]+ takes everything to the end of the output, newlines included.
			KcCommandResultCallstackParsingRegex = @"(?<=(Call Site|#|(\r?\n){2}))[\s\S]+";
		}

		#endregion

		#region Data members...

		/// <summary>
		/// Indicates whether to reload symbols before crash dump analysis or not.
		/// </summary>
		[DisplayName ("Reload Symbols")]
		[Category ("Common Analysis")]
		public bool ReloadSymbols
		{
			get;
			set;
		}

		/// <summary>
		/// If enabled, gives some information about symbol loading during crash dump analysis (usually it is disabled).
		/// Can be useful for symbol loading troubleshooting.
		/// </summary>
		[DisplayName ("Symbol Noisy Mode")]
		[Category ("Common Analysis")]
		public bool SymbolNoisyMode
		{
			get;
			set;
		}

		/// <summary>
		/// Specifies paths to symbol directories.
		/// </summary>
		[Description (@"Specifies paths to symbol directories.
                        For more info see <a href='http://msdn.microsoft.com/en-us/library/cc266397.aspx'>http://msdn.microsoft.com/en-us/library/cc266397.aspx</a>. '**1' at the end of a path tells to take all sub-directories of the 1st level.")]
		[DisplayName ("Symbol Paths")]
		[Category ("Common Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string SymbolPaths
		{
			get;
			set;
		}

		/// <summary>
		/// Specifies paths symbol store directories.
		/// </summary>
		[Description (@"Specifies paths symbol store directories.
                        For more info see <a href='http://msdn.microsoft.com/en-us/library/cc266397.aspx'>http://msdn.microsoft.com/en-us/library/cc266397.aspx</a>. '**1' at the end of a path tells to take all sub-directories of the 1st level.")]
		[DisplayName ("Symbol Store Paths")]
		[Category ("Common Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string SymbolStorePaths
		{
			get;
			set;
		}

		/// <summary>
		/// Debugger commands that run after crash dump analysis immediately.
		/// </summary>
		[Description (@"Commands to run after main dump analysis.
                        For more info see <a href='http://msdn.microsoft.com/en-us/library/cc266955.aspx'>http://msdn.microsoft.com/en-us/library/cc266955.aspx</a>")]
		[DisplayName ("After Analyze Commands")]
		[Category ("Common Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string AfterAnalysisCommands
		{
			get;
			set;
		}

		/// <summary>
		/// The symbol cache:
		/// Specifies the directory that will be used to store any symbols loaded from any element that appears in your symbol path to the right of this string.
		/// This allows you to use a local cache for symbols downloaded from any location, not just those downloaded by a symbol server.
		/// </summary>
		[Description (@"Specifies the directory that will be used to store any symbols loaded from any element that appears in your symbol path to the right of this string.
                        This allows you to use a local cache for symbols downloaded from any location, not just those downloaded by a symbol server.")]
		[DisplayName ("Local Symbol Cache Path")]
		[Category ("Common Analysis")]
		public string LocalSymbolCachePath
		{
			get;
			set;
		}

		/// <summary>
		/// Time for a debugger operation. If an operation doesn't finish within this time, it will be aborted.
		/// </summary>
		[Description ("Time for a debugger operation. If an operation doesn't finish within this time, it will be aborted.")]
		[DisplayName ("Crash Dump Command Timeout")]
		[Category ("Common Analysis")]
		public SerializableTimeSpan CrashDumpCommandTimeout
		{
			get;
			set;
		}

		/// <summary>
		/// List of function name masks, which will be ignored on top of crash dump stack.
		/// </summary>
		[Description ("The list of ignored function name masks at the top of a crash dump call stack.")]
		[DisplayName ("Ignored Functions At Callstack Top")]
		[Category ("Unmanaged Callstack Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string IgnoredFunctionsAtNativeCallstackTop
		{
			get;
			set;
		}

		/// <summary>
		/// List of function name masks, which will be ignored on bottom of crash dump stack.
		/// </summary>
		[Description ("The list of ignored function name masks at the bottom of a crash dump call stack.")]
		[DisplayName ("Ignored Functions At Callstack Bottom")]
		[Category ("Unmanaged Callstack Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string IgnoredFunctionsAtNativeCallstackBottom
		{
			get;
			set;
		}

		/// <summary>
		/// List of function name masks, which will be ignored on top of managed crash dump stack.
		/// </summary>
		[DisplayName ("Ignored Functions At Managed Callstack Top")]
		[Category ("Managed Callstack Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string IgnoredFunctionsAtManagedCallstackTop
		{
			get;
			set;
		}

		/// <summary>
		/// List of function name masks, which will be ignored on bottom of managed crash dump stack.
		/// </summary>
		[DisplayName ("Ignored Functions At Managed Callstack Bottom")]
		[Category ("Managed Callstack Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string IgnoredFunctionsAtManagedCallstackBottom
		{
			get;
			set;
		}

		/// <summary>
		/// Percentage of bad callstack functions, which will be ignored.
		/// </summary>
		[Description ("Percentage of bad functions that callstack is allowed to contain.")]
		[DisplayName ("Invalid Callstack Threshold (%)")]
		[Category ("Unmanaged Callstack Analysis")]
		public int InvalidCallstackPercentageThreshold
		{
			get;
			set;
		}

		/// <summary>
		/// The number of top callstack functions to generate a search CQGenie DSI string.
		/// </summary>
		[Description ("Number of functions at the top of a callstack used to generate a CQGenie DSI search query.")]
		[DisplayName ("Number of Top Functions to Search DSIs")]
		[Category ("Common Analysis")]
		public int DefaultDsiCallstackSearchFunctionNumber
		{
			get;
			set;
		}

		/// <summary>
		/// The max length of a search string to CQGenie.
		/// </summary>
		[Description ("Maximum length of a CQGenie search string.")]
		[DisplayName ("CQGenie Search String Max Length")]
		[Category ("Common Analysis")]
		public int CQGenieSearchStringMaxLength
		{
			get;
			set;
		}

		/// <summary>
		/// Timeout for duplicated messages.
		/// </summary>
		[DisplayName ("ZALLABEX User Message Duplicate Timeout")]
		[Description ("Timeout during which all identical ZALLABEX user messages will be ignored.")]
		[Category ("User Notification")]
		public SerializableTimeSpan ZallabexUserMessageDuplicateTimeout
		{
			get;
			set;
		}

		/// <summary>
		/// Format for user messages about guilty third party modules.
		/// </summary>
		[DisplayName ("Guilty Third Party Modules User Message Format")]
		[Description ("Format for user message that guilty third party modules were detected for crash. For ex.: \r\n" +
			"'Currently, the QUAREVIA application is unstable and experiencing some issues when working with '{0}' applications, " +
			"please contact your system administrator for assistance.'")]
		[Category ("User Notification")]
		public string GuiltyThirdPartyModulesUserMessageFormat
		{
			get;
			set;
		}

		/// <summary>
		/// Determines whether '.ecxr;kc' command to retrieve callstack will be used when native callstack is invalid or not.
		/// </summary>
		[Description ("'.ecxr;kc' command to retrieve callstack will be used when native callstack is invalid.")]
		[DisplayName ("Use kc Command For Invalid Callstack Analysis")]
		[Category ("Unmanaged Callstack Analysis")]
		public bool UseKcCommandForInvalidCallstackAnalysis
		{
			get;
			set;
		}

		/// <summary>
		/// List of function name masks, for callstack analysis with '.ecxr;kc' command.
		/// </summary>
		[Description ("'.ecxr;kc' command to retrieve callstack will be used when native callstack contains the following functions.")]
		[DisplayName ("Use kc Command For Callstack Analysis With Functions")]
		[Category ("Unmanaged Callstack Analysis")]
		[EditorAppearance (TextMode = TextBoxMode.MultiLine, Height = 50)]
		public string UseKcCommandForCallstackAnalysisWithFunctions
		{
			get;
			set;
		}

		/// <summary>
		/// Regex to parsing kc command result.
		/// </summary>
		[Description ("Regex to parsing callstack from '.ecxr;kc' command result.")]
		[DisplayName ("Kc Command Result Callstack Parsing Regex")]
		[Category ("Unmanaged Callstack Analysis")]
		public string KcCommandResultCallstackParsingRegex
		{
			get;
			set;
		}

		#endregion

		#region Base class overrides...

		/// <summary>
		/// Indicates whether current object is equal to another object.
		/// </summary>
		/// <param name="obj">The other object to be tested indicators equality against.</param>
		public override bool Equals (object obj)
		{
			// Equality is member-wise through ObjectUtil; a null or other-typed obj becomes null
			// through the 'as' cast.
			return ObjectUtil.AreEqual (this, obj as CrashDumpCollectorCommonConfiguration);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		public override int GetHashCode ()
		{
			// A constant hash keeps Equals and GetHashCode consistent while every property stays
			// mutable; hashed collections then degrade to linear search.
			return 0;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString ()
		{
			return ObjectUtil.ToString (this);
		}

		#endregion
	}
}
