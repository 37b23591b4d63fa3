/*
 * Provides the shared configuration and text formatting behind the file and event loggers. A
 * subclass constructor stores its settings in _settings and calls Init. Init fills company,
 * product, file name, path and maximum size from those settings or from appSettings, with a
 * default for each missing value. Each public Log method turns its arguments into one line through
 * FormatDetails and hands it to the subclass's DoLog. A subclass that changes LogFileExt must do
 * so before calling base.Init, because the default file name is built from it.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace TelroRel
{
    public abstract class BaseInternalLogger : IInternalLogger
    {
        /// <summary>
        /// Sets defaults only. This constructor does not call Init, so configured values appear
        /// only once a subclass constructor has set _settings and run Init.
        /// </summary>
        public BaseInternalLogger()
        {
            LogToOutputWindow = false;
            IsLogging = true;
            CompanyName = string.Empty;
            ProductName = string.Empty;
            LogFilePath = string.Empty;
            LogFileName = string.Empty;
            LogFileExt = ".log";
            LogFileMaxSize = DefaultLogFileMaxSize;
        }

        // Public Methods

        public virtual void Log(string message, string location = "", Exception exception = null)
        {
            string msg = FormatDetails( Severity.INFORMATION, message, location, exception );
            DoLog( msg );
        }

        public virtual void LogWarning(string message, string location = "", Exception exception = null)
        {
            string msg = FormatDetails( Severity.WARNING, message, location, exception );
            DoLog( msg );
        }

        public virtual void LogError(string message, string location = "", Exception exception = null)
        {
            string msg = FormatDetails( Severity.ERROR, message, location, exception );
            DoLog( msg );
        }

        public virtual void FlushLog()
        {
        }


        // Public Properties

        public virtual bool IsLogging
        {
            get;
            private set;
        }

        public virtual bool LogToOutputWindow
        {
            get;
            set;
        }

        public string CompanyName
        {
            get;
            private set;
        }

        public string ProductName
        {
            get;
            private set;
        }

        public string LogFilePath
        {
            get;
            private set;
        }

        public string LogFileName
        {
            get;
            private set;
        }

        public string LogFileExt
        {
            get;
            set;
        }

        public UInt64 LogFileMaxSize
        {
            get;
            private set;
        }

        // Internal Methods
        protected virtual void Init()
        {
            // A null _settings means no collection was given to the subclass, so the application's
            // appSettings are read instead.
            if (_settings == null)
            {
                _settings = ConfigurationManager.AppSettings;
            }

            // Each value below falls back when missing or empty: company to a fixed default name,
            // product to company, file name to product plus LogFileExt, and path to
            // CommonApplicationData\company\Logs\product\file name. For example, with only
            // CompanyName set to C, a TxtFileLogger gets product C, file name C.txt and a path
            // ending in \C\Logs\C\C.txt.
            CompanyName = _settings["CompanyName"];
            if (string.IsNullOrEmpty( CompanyName ))
            {
                CompanyName = "ObsaVio";
            }

            ProductName = _settings["AppName"];
            if (string.IsNullOrEmpty(ProductName))
            {
                ProductName = CompanyName;
            }

            LogFileName = _settings["LogFileName"];
            if (string.IsNullOrEmpty(LogFileName))
            {
                LogFileName = ProductName + LogFileExt;
            }

            LogFilePath = _settings["LogFilePath"];
            if (string.IsNullOrEmpty( LogFilePath ))
            {
                string logFileDirectory = Path.Combine( Path.Combine( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), CompanyName ), "Logs" ), ProductName );
                LogFilePath = Path.Combine( logFileDirectory, LogFileName );
            }

            ulong logFileMaxSize;
            // TryParse fails on a missing, negative or non-numeric value, which then yields
            // DefaultLogFileMaxSize; an explicit 0 parses and is kept. TxtLogger reads the value
            // as megabytes.
            LogFileMaxSize = ulong.TryParse(_settings["LogFileMaxSize"], out logFileMaxSize) ? logFileMaxSize : DefaultLogFileMaxSize;
        }

        /// <summary>
        /// Builds "&lt;local time&gt; Severity=X", adds " Message=..." and " Location=..." only
        /// when they are non-empty, then appends the exception text. For example, WARNING with
        /// message "disk full", no location and no exception gives "&lt;now&gt; Severity=WARNING
        /// Message=disk full". NUL characters are stripped from the message but not from the
        /// location.
        /// </summary>
        protected virtual string FormatDetails(Severity severity, string message, string location = "", Exception ex = null)
        {
            return string.Format( "{0} Severity={1}{2}{3}", 
                DateTime.Now.ToString(),
                severity.ToString(),
                string.IsNullOrEmpty( message ) ? string.Empty : " Message=" + message.Replace( "\0", string.Empty ),
                string.IsNullOrEmpty( location ) ? string.Empty : " Location=" + location ) +
                    GetExceptionInfo(ex);
        }

        /// <summary>
        /// Walks the InnerException chain, outermost exception first, and appends a Message,
        /// Source, Target site and Stack trace block for each one. A null exception gives an empty
        /// string, so callers can append the result without checking.
        /// </summary>
        public static String GetExceptionInfo(Exception exception)
        {
            string exceptionInfo = string.Empty;
            while (exception != null)
            {
                exceptionInfo += "\r\nMessage\r\n" + exception.Message.ToString() + "\r\n\r\n";
                exceptionInfo += "Source\r\n" + exception.Source + "\r\n\r\n";
                exceptionInfo += "Target site\r\n" + Convert.ToString(exception.TargetSite) + "\r\n\r\n";
                exceptionInfo += "Stack trace\r\n" + exception.StackTrace + "\r\n\r\n";

                exception = exception.InnerException;
            }

            return exceptionInfo;
        }

        public static void DoLogToOutputWindow(String message, Exception exception = null)
        {
            message += GetExceptionInfo(exception);
            Trace.WriteLine(message);
        }

        /// <summary>
        /// Builds a line shaped like FormatDetails' output, except that Location= and Message= are
        /// always present. It then passes the line on so the exception chain is appended before
        /// Trace.WriteLine.
        /// </summary>
        public static void DoLogToOutputWindow(Severity severity, String location, String message, Exception exception = null)
        {
            string log = String.Format( "{0} Severity={1} Location={2} Message={3}",
                DateTime.Now.ToString(),
                severity.ToString(),
                string.IsNullOrEmpty( location ) ? string.Empty : location,
                message.Replace( "\0", string.Empty ) );
            DoLogToOutputWindow(log, exception);
        }

        /// <summary>
        /// Counted in megabytes: TxtLogger compares it with the file length divided by 1024*1024.
        /// </summary>
        internal const ulong DefaultLogFileMaxSize = 16; // 16 MB
        protected NameValueCollection _settings = null;

        // Implementation specific methods
        protected abstract void DoLog(String msg, Exception ex = null);
    }
}
