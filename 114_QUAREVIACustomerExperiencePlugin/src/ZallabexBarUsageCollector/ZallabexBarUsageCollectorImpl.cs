/*
 * Agent plugin that periodically collects the new lines of bar usage log files and reports them as
 * data elements. Start runs a loop on the caller's thread: the first scan happens at once, later
 * scans wait for ScanPeriod, and each scan calls collectLogs. collectLogs loads a per-file
 * last-read line index from an XML state file, picks files that are closed for writing and have
 * new lines, collects them partially through the file manager, reports the binary data items and
 * saves the new indexes. Stop ends the loop and waits on an event that Start signals when it
 * exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

using QUAREVIA.CustomerExperience.Common;

using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Security;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexBarUsageCollector
{
	#region ZallabexBarUsageCollectorImpl class and metadata descriptor attribute

	[ComponentDescription( ( int )AgentComponentID.ZallabexBarUsageCollector,
	                       "ZALLABEX Bar Usage Collector",
	                       PacConfigurationType = typeof( ZallabexBarUsageCollectorConfiguration ),
	                       CommonConfigurationType = typeof( ZallabexBarUsageCollectorCommonConfiguration ) )]
	public class ZallabexBarUsageCollectorImpl : BaseAgentPlugin
	{
		#region Public members
		
		/// <summary>
		/// Blocks until IsRunning turns false; a failed scan is logged and the loop goes on with
		/// the next one.
		/// </summary>
		public override void Start( IAgentPluginConfiguration config )
		{
			try
			{
				base.Start( config );

				// get required information from configuration
				var componentConfig = (ZallabexBarUsageCollectorConfiguration) config;
				
				var lastScanTimer = new Stopwatch( );
				while ( IsRunning )
				{
					// The stopwatch is not running before the first scan, so collection starts at
					// once; after that the loop polls in 10-second sleeps, so a scan can start up
					// to 10 seconds late.
					if ( lastScanTimer.IsRunning && lastScanTimer.Elapsed < componentConfig.ScanPeriod )
					{
						Thread.Sleep( CHECK_INTERVAL );
						continue;
					}

					// now it's time to collect bar usage information
					try
					{
						collectLogs( componentConfig );
					}
					catch ( Exception ex )
					{
						Log.Warn( ex, "Failed to capture data elements from '{0}' agent component.", Name );
					}

					// Restarted after failures as well, so a failing scan is retried only after a
					// full ScanPeriod.
					lastScanTimer.Restart( );
				}
			}
			finally
			{
				// Signalled in the finally block so Stop stops waiting even when Start exits
				// through an exception.
				_stopped.Set( );
			}
		}

		/// <summary>
		/// Waits 11 seconds, one sleep interval plus a second, which covers a loop parked in
		/// Thread.Sleep but not a scan still running; in that case the result is logged as failed.
		/// </summary>
		public override void Stop( )
		{
			string message = String.Format( "Stopping {0}...", Name );
			Log.Info( message );

			// stop agent plugin thread
			base.Stop( );

			// wait for plugin thread to terminate
			if ( _stopped.WaitOne( CHECK_INTERVAL + TimeSpan.FromSeconds( 1 ) ) )
			{
				Log.Info( message + " Done!" );
			}
			else
			{
				Log.Warn( message + " Failed!" );
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// Auto-reset, so a single signal releases one waiting Stop call.
		/// </summary>
		private readonly AutoResetEvent _stopped = new AutoResetEvent( false );
		private static readonly TimeSpan CHECK_INTERVAL = TimeSpan.FromSeconds( 10 );

		private const string DATA_DIR_NAME = "BarUsageData";
		private const string STATE_FILE_NAME = "State.xml";

		private string _persistedStateFilePath;

		private void collectLogs( ZallabexBarUsageCollectorConfiguration componentConfig )
		{
			// load state from file
			SerializableDictionary< string, int > state = getState( );

			// get file info list for files to check
			var allFiles = QUAREVIA.Framework.Core.Utility.PathUtil.GetFilesByPathsWithMask( componentConfig.LogFilesPathAndMask,
																						new CustExpMacroInterpreter( ) );

			var allFilesInfo = new List< string >( allFiles );
			// Keyed with FileNameComparer, so paths that it treats as the same file collapse into
			// one entry.
			var collectableFilesInfo = new Dictionary< string, TextFileInfo >( new FileNameComparer( ) );
			foreach ( string fileName in allFilesInfo )
			{
				// Files still open for writing are left for a later scan.
				if ( !FileCollector.CanCollectFile( fileName, FileCollectionMode.CollectedWriteClosedFilesOnly ) )
				{ 
					continue;
				}

				int lastReadLineIndex;
				// The state holds the number of lines already read. Example: a stored value of 120
				// with a file of 120 lines is skipped; with 125 lines it is collected starting at
				// index 120.
				if ( state.TryGetValue( fileName, out lastReadLineIndex ) )
				{
					// Reads the whole file to count its lines, so this cost grows with file size
					// on every scan.
					if ( File.ReadAllLines( fileName ).Count( ) <= lastReadLineIndex )
					{
						continue;
					}
				}
				else
				{
					// Files not in the state are read from the first line.
					lastReadLineIndex = 0;
				}

				collectableFilesInfo[ fileName ] = new TextFileInfo( fileName, lastReadLineIndex );
			}

			// do nothing if there are no files to collect
			if ( collectableFilesInfo.Count == 0 )
			{
				return;
			}

			var dataElements = new List< DataElement >( );

			// try to collect files and filter them partially
			try
			{
				// ThrowExceptionOnError makes any collection error land in the catch below, so
				// saveState is skipped.
				var collectedFiles = FileManagerImpl.CollectFilesPartially( new FileCollectorConfiguration( ),
				                                                            collectableFilesInfo.Values,
				                                                            FilterAndZipOptions.ThrowExceptionOnError );

				// Only items under BINARY_DATA_ELEMENT_NAME become data elements; the item key and
				// value are passed on as the element's name and data.
				var binaryDataItems = collectedFiles.GetDataItems( ZallabexBarUsageCollectorConfiguration.BINARY_DATA_ELEMENT_NAME ).Select( dataItem => CreateDataElement( dataItem.Key, dataItem.Value ) );
				dataElements.AddRange( binaryDataItems );

				// save state for collected files
				saveState( state, collectedFiles.SourceFiles );
			}
			catch ( Exception ex )
			{
				Log.Warn( ex, "Failed to collect log files." );
				// The state file is not changed, so the same lines are retried on the next scan,
				// and an error element is reported in place of the data.
				dataElements.Add( CreateErrorDataElement( ex, "Failed to collect log files." ) );
			}

			// report data elements
			OnDataCaptured( dataElements );
		}
		
		/// <summary>
		/// Also sets _persistedStateFilePath on first call; saveState depends on that, so getState
		/// must run before it.
		/// </summary>
		private SerializableDictionary< string, int > getState( )
		{
			if ( String.IsNullOrEmpty( _persistedStateFilePath ) )
			{
				_persistedStateFilePath = Path.Combine( Path.Combine( AgentContext.WorkDirectory, DATA_DIR_NAME ), STATE_FILE_NAME );
			}
			
			var result = XmlUtility.DeserializeObjectFromFile<SerializableDictionary< string, int >>( _persistedStateFilePath, false );
			// Copying into a case-insensitive dictionary makes lookups by file path ignore case,
			// whatever comparer the loaded object had.
			return ( result == null ) ? new SerializableDictionary< string, int >( StringComparer.OrdinalIgnoreCase ) :
										new SerializableDictionary< string, int >( result, StringComparer.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Each collected entry is cast to TextFileInfo to read ReadLastLineIndex, which replaces
		/// the stored count for that file.
		/// </summary>
		private void saveState( SerializableDictionary<string, int> state, IEnumerable<FileSystemInfo> collectedFilesInfo )
		{
			// save read state for collected files
			foreach ( TextFileInfo textFileInfo in collectedFilesInfo )
			{
				state[ textFileInfo.FullName ] = textFileInfo.ReadLastLineIndex;
			}
			var xmlSettings = new XmlWriterSettings { Indent = true };

			// Creates the data directory on first save, since it may not exist when the state file
			// was missing.
			DirectoryUtil.EnsureDirectoryExists( Path.GetDirectoryName( _persistedStateFilePath ) );
			XmlUtility.SerializeObjectToFile( state, _persistedStateFilePath, xmlSettings );
		}

		#endregion
	}

	#endregion
}
