/*
 * Entry point of the file manager tool. It sets up Windows Forms and global exception handlers,
 * initializes the shared context and logging, then dispatches on the first argument. With no
 * argument it opens the issue report wizard. The backup-type switches need a path argument and
 * open the backup wizard, the collect-logs switch opens the wizard in log collection mode, and
 * another switch reports enablement usage. The exit code is 0 after a dispatched command and -1
 * otherwise, including after an unknown switch or a caught error.
 */
using System;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.FileManager.BackupWizard;
using QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using QUAREVIA.Framework.Core.Utility;
using System.IO;

namespace QUAREVIA.ICSupportTools.FileManager
{
  static internal class Program
  {
    private const string BACKUP_KEY = "/b";
    private const string RESTORE_KEY = "/u";
    private const string EXPORT_KEY = "/e";
    private const string IMPORT_KEY = "/i";
    private const string COLLECT_LOGS_KEY = "/l";
    private const string IGNORE_ERROR_DIALOGS_KEY = "/ied";
    private const string ReportEnablementUsageKey = "/reu";

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static private int Main(string[] args)
    {
      System.Windows.Forms.Application.EnableVisualStyles();
      System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
      // Registered before the try block so they cover exceptions that the handlers below do not
      // catch, such as those raised on other threads or in the message loop.
      AppDomain.CurrentDomain.UnhandledException += ApplicationExceptionHandler.OnUnhandledException;
      System.Windows.Forms.Application.ThreadException += ApplicationExceptionHandler.OnThreadException;

      try
      {
        FileManagerContext.Initialize();

        string logConfPath = Path.Combine(FileManagerContext.ICSupportToolsConfigPath, "FileManagerLogConfig.xml");
        // A configuration file in the tool's config folder replaces the default logging setup;
        // either way logs go to the file manager log path.
        if (File.Exists(logConfPath))
        {
          Log.Configure(logConfPath, FileManagerContext.FileManagerLogPath);
        }
        else
        {
          Log.SetLogDirectoryPropertyValue(FileManagerContext.FileManagerLogPath);
          Log.Configure();
        }


        if (args.Length == 0)
        {
          ReportIssueWizardForm.ExecuteCommand(IssueReportCommand.ReportIssue);
          
          return 0;
        }

        // Switches are matched case-insensitively, so /B works like /b; only the first argument
        // selects the command.
        var commandName = args[0].ToLowerInvariant();

        switch (commandName)
        {
          case BACKUP_KEY:
          case RESTORE_KEY:
          case EXPORT_KEY:
          case IMPORT_KEY:
            // The second argument is the path given to BackupParameters, e.g. "/b <path>"; any
            // further arguments are ignored.
            QUAREVIAUtils.VerifyArgument(args.Length > 1,
                                    "Incorrect number of command line parameters specified for a backup command.");

            BackupWizardForm.ExecuteCommand(new BackupParameters(getBackupCommandFromArgument(commandName),
                                                                 args[1]));
            return 0;
          case COLLECT_LOGS_KEY:
            ReportIssueWizardForm.ExecuteCommand(IssueReportCommand.CollectLogs);
            return 0;
          case ReportEnablementUsageKey:
            EnablementUsageReporter.Report();
            return 0;
          default:
            System.Windows.Forms.MessageBox.Show(Resource.UnsupportedCommandLineErrorMessage, "Error",
                                                 System.Windows.Forms.MessageBoxButtons.OK,
                                                 System.Windows.Forms.MessageBoxIcon.Error);
            break;
        }
      }
      catch (OperationCanceledException)
      {
      }
      catch (Exception x)
      {
        // A dialog is shown only when there is at least one argument and the last one is not /ied;
        // with no arguments the error is not shown here. This comparison is case-sensitive, unlike
        // the command match.
        if (args.Length > 0 && args[args.Length - 1] != IGNORE_ERROR_DIALOGS_KEY)
        {
          ApplicationExceptionHandler.ShowErrorMessage(x);
        }
      }
      finally
      {
        // Runs on every path, including the returns inside the try block.
        FileManagerContext.Deinitialize();
      }
      return -1;
    }

    /// <summary>
    /// Main calls this only with one of the four backup switches, so the default branch is not
    /// reached from there.
    /// </summary>
    private static BackupCommand getBackupCommandFromArgument(string argument)
    {
      switch (argument)
      {
        case BACKUP_KEY:
          return BackupCommand.Backup;
        case RESTORE_KEY:
          return BackupCommand.Restore;
        case EXPORT_KEY:
          return BackupCommand.Export;
        case IMPORT_KEY:
          return BackupCommand.Import;
        default:
          throw new InvalidOperationException(string.Format("Invalid backup command {0} specified.", argument));
      }
    }
  }
}
