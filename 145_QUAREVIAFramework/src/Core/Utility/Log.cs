using System;
using System.IO;
using log4net;
using log4net.Config;
using log4net.Core;
using log4net.Repository;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// The client's logging facade over log4net. Messages are format strings with arguments
    /// (formatted with <see cref="SafeFormatter"/>); overloads that take an exception first log it
    /// with the message. Nothing is written until a process configures log4net through
    /// <see cref="Configure()"/>, usually from <c>Log4NetConfig.xml</c>, whose appenders find the
    /// log folder in the global property <see cref="LOG_DIRECTORY_PROPERTY"/>.
    /// </summary>
    public static class Log
    {
        /// <summary>Name of the log4net global property that holds the log directory.</summary>
        public const string LOG_DIRECTORY_PROPERTY = "LogDirectory";

        /// <summary>The configuration file that <see cref="Configure()"/> reads from the application folder.</summary>
        public const string DEFAULT_CONFIG_FILE = "Log4NetConfig.xml";

        private static readonly Type _declaringType = typeof(Log);
        private static readonly ILog _log = LogManager.GetLogger(typeof(Log).Assembly, "QUAREVIA");

        /// <summary>Whether debug messages reach any appender.</summary>
        public static bool IsDebugEnabled
        {
            get { return _log.IsDebugEnabled; }
        }

        /// <summary>Whether error messages reach any appender.</summary>
        public static bool IsErrorEnabled
        {
            get { return _log.IsErrorEnabled; }
        }

        /// <summary>
        /// Sets the log directory that the configuration refers to as
        /// <c>%property{LogDirectory}</c>; call it before <see cref="Configure()"/>.
        /// </summary>
        public static void SetLogDirectoryPropertyValue(string logDirectory)
        {
            GlobalContext.Properties[LOG_DIRECTORY_PROPERTY] = logDirectory;
        }

        /// <summary>
        /// Configures log4net from <see cref="DEFAULT_CONFIG_FILE"/> in the application folder, or
        /// from the application's configuration file when there is none.
        /// </summary>
        public static void Configure()
        {
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DEFAULT_CONFIG_FILE);
            if (File.Exists(configFile))
            {
                XmlConfigurator.Configure(Repository, new FileInfo(configFile));
            }
            else
            {
                XmlConfigurator.Configure(Repository);
            }
        }

        /// <summary>
        /// Sets the log directory and configures log4net from <paramref name="configFile"/>.
        /// Throws <see cref="InvalidOperationException"/> when the file does not exist.
        /// </summary>
        public static void Configure(string configFile, string logDirectory)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(configFile, "configFile");
            QUAREVIAUtils.Verify(File.Exists(configFile), "Log configuration file {0} is not found.", configFile);

            SetLogDirectoryPropertyValue(logDirectory);
            XmlConfigurator.Configure(Repository, new FileInfo(configFile));
        }

        /// <summary>Logs a message at the Verbose level.</summary>
        public static void Verbose(string format, params object[] args)
        {
            Write(Level.Verbose, null, format, args);
        }

        /// <summary>Logs an exception with a message at the Verbose level.</summary>
        public static void Verbose(Exception exception, string format, params object[] args)
        {
            Write(Level.Verbose, exception, format, args);
        }

        /// <summary>Logs a message at the Debug level.</summary>
        public static void Debug(string format, params object[] args)
        {
            Write(Level.Debug, null, format, args);
        }

        /// <summary>Logs an exception with a message at the Debug level.</summary>
        public static void Debug(Exception exception, string format, params object[] args)
        {
            Write(Level.Debug, exception, format, args);
        }

        /// <summary>Logs a message at the Info level.</summary>
        public static void Info(string format, params object[] args)
        {
            Write(Level.Info, null, format, args);
        }

        /// <summary>Logs an exception with a message at the Info level.</summary>
        public static void Info(Exception exception, string format, params object[] args)
        {
            Write(Level.Info, exception, format, args);
        }

        /// <summary>Logs a message at the Warn level.</summary>
        public static void Warn(string format, params object[] args)
        {
            Write(Level.Warn, null, format, args);
        }

        /// <summary>Logs an exception with a message at the Warn level.</summary>
        public static void Warn(Exception exception, string format, params object[] args)
        {
            Write(Level.Warn, exception, format, args);
        }

        /// <summary>Logs a message at the Error level.</summary>
        public static void Error(string format, params object[] args)
        {
            Write(Level.Error, null, format, args);
        }

        /// <summary>Logs an exception with a message at the Error level.</summary>
        public static void Error(Exception exception, string format, params object[] args)
        {
            Write(Level.Error, exception, format, args);
        }

        /// <summary>Logs a message at the Fatal level.</summary>
        public static void Fatal(string format, params object[] args)
        {
            Write(Level.Fatal, null, format, args);
        }

        /// <summary>Logs an exception with a message at the Fatal level.</summary>
        public static void Fatal(Exception exception, string format, params object[] args)
        {
            Write(Level.Fatal, exception, format, args);
        }

        private static ILoggerRepository Repository
        {
            get { return LogManager.GetRepository(typeof(Log).Assembly); }
        }

        private static void Write(Level level, Exception exception, string format, object[] args)
        {
            ILogger logger = _log.Logger;
            if (logger.IsEnabledFor(level))
            {
                logger.Log(_declaringType, level, SafeFormatter.SafeFormat(format, args), exception);
            }
        }
    }
}
