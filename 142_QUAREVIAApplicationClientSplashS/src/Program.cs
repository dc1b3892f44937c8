/*
 * Runs the splash screen for a parent process whose id, config directory and log directory come in
 * as three command-line arguments. Main first routes the three unhandled-exception sources into
 * ProcessUnhandledException, which logs them. It then configures logging and the domain
 * directories, and exits early if the named mutex cannot be opened or the process id does not
 * resolve. Only after these checks does it set up WinForms and branding and run SplashScreenForm
 * with the resolved parent process.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.Controls.WindowFrame;

namespace QUAREVIA.Application.Client.SplashScreen
{
    static class Program
    {
        public const string LOG_CONFIG_FILE = "Log4NetConfig.xml";
        private const string MUTEX_NAME = @"{0C4A92A9-4F26-4f52-B620-9279285AB239}";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // These handlers are attached before the argument checks, so failures anywhere later
            // in Main still get logged.
            AppDomain.CurrentDomain.UnhandledException += currentDomain_OnUnhandledException;
            System.Windows.Forms.Application.ThreadException += application_OnThreadException;
            ExceptionProcessor.Instance.ExceptionOccurred += exceptionProcessor_OnUnhandledExceptionOccurred;

            // The arguments must be exactly: process id, config directory, log directory. Any
            // other count exits at once.
            if (args.Length != 3)
            {
                Log.Error("Three parameters are expected, but got {0}", args.Length);
                return;
            }

            // If configuring throws InvalidOperationException, startup continues, but the two
            // directory properties are left unset.
            try
            {
                Log.Configure(Path.Combine(args[1], LOG_CONFIG_FILE), args[2]);
                DomainEnvironment.ConfigDirectory = args[1];
                DomainEnvironment.LogDirectory = args[2];
            }
            catch (InvalidOperationException)
            {
            }

            Log.Info("SplashScreen started with following parameter: {0}, {1}, {2}", args[0], args[1], args[2]);

            // Execution continues only when the named mutex already exists. If it does not exist,
            // OpenExisting throws WaitHandleCannotBeOpenedException and the splash quits.
            try
            {
                Mutex.OpenExisting(MUTEX_NAME);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                // this assumes that an app with the same name exists but under a different user
            }

            // The parent process is handed to the form, which watches it and uses it for
            // messaging.
            Process process = null;

            try
            {
                int pid;
                // A non-numeric id such as "abc" fails TryParse and exits. A numeric id with no
                // running process makes GetProcessById throw ArgumentException, which exits
                // through the catch below.
                if (Int32.TryParse(args[0], out pid))
                    process = Process.GetProcessById(pid);
                else
                {
                    Log.Error("Try to start with bad process id - {0}", args[0]);
                    return;
                }
            }
            catch (ArgumentException)
            {
                Log.Error("Try to start with bad process id - {0}", args[0]);
                return;
            }

            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            WindowFrame.BrandingIcon = BrandingHelper.Instance.Icon;
            System.Windows.Forms.Application.Run(new SplashScreenForm(process));
        }

        private static void exceptionProcessor_OnUnhandledExceptionOccurred(Exception exception, string lastMessage)
        {
            ProcessUnhandledException(exception, String.Format("[UnhandledExceptionOccurred]: An unhandled exception occurred in SplashScreen - {0}", lastMessage));
        }

        private static void application_OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ProcessUnhandledException(e.Exception, "[ThreadException]: An unhandled exception occurred in SplashScreen");
        }

        private static void currentDomain_OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so the cast yields null for non-Exception
            // throws, and ProcessUnhandledException then logs the message alone.
            ProcessUnhandledException(e.ExceptionObject as Exception, "[UnhandledException]: An unhandled exception occurred in SplashScreen");
        }

        private static void ProcessUnhandledException(Exception ex, string message)
        {
            if (ex != null)
            {
                Log.Error(ex, message);
            }
            else
            {
                Log.Error(message);
            }
        }
    }
}
