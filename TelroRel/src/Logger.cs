/*
 * Logger is the facade that callers use. It resolves a LogType and file settings from a supplied
 * collection, from explicit arguments or from appSettings, and forwards each call to an
 * IInternalLogger. The InternalLogger property creates that logger lazily and caches it in a
 * static dictionary, keyed by file path or, for the event log, by company and product. Every
 * Logger with the same key therefore shares one writer. The three logging calls can take the
 * location from the call stack, and they swallow any exception so a logging failure does not reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace TelroRel
{
    public class Logger
    {
        public Logger()
        {
            Init();
        }

        public Logger(NameValueCollection settings)
        {
            Settings = settings;
            Init ();
        }

        /// <summary>
        /// Turns the arguments into the same keys the config file uses, so the rest of the class
        /// works from Settings alone. A null argument is stored as a null value and later replaced
        /// by its default. LogFilePath is set only when both the directory and the file name are
        /// given.
        /// </summary>
        public Logger(LogType type, string companyName = null, string appName = null, string logFileName = null, string logFileDirectory = null, ulong logFileMaxSize = BaseInternalLogger.DefaultLogFileMaxSize )
        {
            Settings = new NameValueCollection();
            Settings.Add( "LogType", type.ToString());
            Settings.Add( "CompanyName", companyName );
            Settings.Add( "AppName", appName );
            Settings.Add( "LogFileName", logFileName );
            string logFilePath = (logFileDirectory == null || logFileName == null) ? null : Path.Combine( logFileDirectory, logFileName );
            Settings.Add( "LogFilePath", logFilePath );
            Settings.Add( "LogFileMaxSize", logFileMaxSize.ToString() );
            Init();
        }

        /// <summary>
        /// Settings that are null or empty are replaced by appSettings. LogType is matched
        /// case-insensitively by upper-casing it first: "txt" gives TXT. A missing value or an
        /// unknown name such as "file" gives NULL, which discards all output.
        /// </summary>
        protected void Init()
        {
            string logTypeVar = string.Empty;
            try
            {
                // Set from the settings or the App Config
                if (Settings == null || Settings.Count == 0)
                {
                    Settings = ConfigurationManager.AppSettings;
                }

                logTypeVar = Settings["LogType"];
            }
            catch (Exception)
            {
                // Do nothing if not set properly
            }

            if (string.IsNullOrEmpty( logTypeVar ))
            {
                logTypeVar = "NULL";
            }
            else
            {
                logTypeVar = logTypeVar.ToUpper();
            }

            LogType logType;
            LogType = Enum.TryParse( logTypeVar, out logType ) ? logType : LogType.NULL;
            GetSettings();
		}

        /// <summary>
        /// Repeats the defaults of BaseInternalLogger.Init, except that the default file name
        /// always ends in .log. These values decide the cache key; the internal loggers compute
        /// their own values from the same Settings.
        /// </summary>
        protected virtual void GetSettings()
        {
            if (Settings == null)
                Settings = ConfigurationManager.AppSettings;

            CompanyName = Settings["CompanyName"];
            if (string.IsNullOrEmpty( CompanyName ))
            {
                CompanyName = "ObsaVio";
            }

            ProductName = Settings["AppName"];
            if (string.IsNullOrEmpty( ProductName ))
            {
                ProductName = CompanyName;
            }

            LogFileName = Settings["LogFileName"];
            if (string.IsNullOrEmpty( LogFileName ))
            {
                LogFileName = ProductName + ".log";
            }

            LogFilePath = Settings["LogFilePath"];
            if (string.IsNullOrEmpty( LogFilePath ))
            {
                string logFileDirectory = Path.Combine( Path.Combine( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), CompanyName ), "Logs" ), ProductName );
                LogFilePath = Path.Combine( logFileDirectory, LogFileName );
            }

            ulong logFileMaxSize;
            LogFileMaxSize = ulong.TryParse( Settings["LogFileMaxSize"], out logFileMaxSize ) ? logFileMaxSize : BaseInternalLogger.DefaultLogFileMaxSize;
        }


        public void Log(String message, string location)
        {
            Log( message, location, null, 0 );
        }

        /// <summary>
        /// When stackFrameLevel is positive and no location was given, the location is read from
        /// the stack. Any exception, whether from the stack walk or from the internal logger, is
        /// discarded.
        /// </summary>
        public void Log(String message, string location = "", Exception exception = null, int stackFrameLevel = 0)
        {
            try
            {
                if (stackFrameLevel > 0 && string.IsNullOrEmpty( location ))
                {
                    location = GetLocation(stackFrameLevel);
                }

                InternalLogger.Log(message, location, exception);
            }
            catch(Exception)
            {
            }
        }
        
        public void LogWarning(String message, string location = "", Exception exception = null, int stackFrameLevel = 0)
        {
            try
            {
                if (stackFrameLevel > 0 && string.IsNullOrEmpty( location ))
                {
                    location = GetLocation(stackFrameLevel);
                }

                InternalLogger.LogWarning(message, location, exception);
            }
            catch(Exception)
            {
            }
        }        

        public void LogError(String message, string location)
        {
            LogError( message, location, null, 0 );
        }

        public void LogError(String message, string location = "", Exception exception = null, int stackFrameLevel = 0)
        {
            try
            {
                if (stackFrameLevel > 0 && string.IsNullOrEmpty( location ))
                {
                    location = GetLocation(stackFrameLevel);
                }

                InternalLogger.LogError( message, location, exception );
            }
            catch(Exception)
            {
            }
        }        

        /// <summary>
        /// Unlike the logging methods, this does not catch, so an exception from the internal
        /// logger reaches the caller.
        /// </summary>
        public void FlushLog()
        {
            InternalLogger.FlushLog();
        }

        public NameValueCollection Settings { get; set; }

        public UInt64 LogFileMaxSize { get; private set; }

        public String LogFileName { get; private set; }

        public String LogFilePath { get; private set; }

        public String CompanyName { get; private set; }

        public String ProductName { get; private set; }

        public LogType LogType { get; private set; }

        static private NullLogger _nullLogger = new NullLogger();

        /// <summary>
        /// IsLogging and LogToOutputWindow both read through InternalLogger, so they may create the
        /// internal logger. For LogType NULL they report false, and setting LogToOutputWindow has
        /// no effect.
        /// </summary>
        public bool IsLogging { get { return InternalLogger.IsLogging; } }

        public bool LogToOutputWindow { 
            get{ 
                return InternalLogger.LogToOutputWindow;
            }
             set{
                InternalLogger.LogToOutputWindow = value;
            }
        }


        /// <summary>
        /// Gets the internal logger for the current log type.
        /// 
        /// Current instance returned for the LogType and LogFilePath. 
        /// Only one instance for an entire process should be idea, as multiple instances on a log file could cause
        /// container issues.
        /// </summary>
        /// <returns>The internal logger.</returns>
        public IInternalLogger InternalLogger { 
            get
            {
                // All NULL loggers share one static NullLogger, which is never added to the cache.
                if (LogType == LogType.NULL)
                {
                    return _nullLogger;
                }
                

                string key = InternalLoggerKey;

                // The lock makes the lookup and the insert atomic, so two threads asking for the
                // same key get the same instance. The first Logger to ask for a key builds the
                // internal logger from its own Settings. Later Loggers with that key get the
                // cached instance unchanged, whatever their other settings are.
                lock (_internalLoggers)
                {
                    // Return key if in the collection
                    if (_internalLoggers.Keys.Contains( key ))
                    {
                        return _internalLoggers[key];
                    }
                    
                    // Not in collection create new
                    IInternalLogger il = null;
                    switch (LogType)
                    {
                        case LogType.EVENT:
                            il = new EventLogger(Settings);
                            break;
                        case LogType.TXT:
                            il = new TxtFileLogger(Settings);
                            break;
                        case LogType.XML:
                            il = new XmlFileLogger(Settings);
                            break;
                    }
                    _internalLoggers.Add( key, il );
                    return _internalLoggers[key];
                }
            } 

            // Dictionary.Add throws if this Logger's key is already cached. A logger can therefore
            // be injected only before the getter has created one for that key.
            set
            {
                lock (_internalLoggers)
                {
                    _internalLoggers.Add( InternalLoggerKey, value );
                }
        }
        }

        static private Dictionary<string, IInternalLogger> _internalLoggers = new Dictionary<string, IInternalLogger>();

        protected string GetLocation(int stackLevel)
        {
            string clazz = "";
            try
            {
                // Frame 0 is GetLocation itself and frame 1 is the Logger method that called it. A
                // level of 2 therefore names the method that called Log, LogWarning or LogError
                // directly, as "Namespace.Type.Method". Any failure leaves the result empty.
                StackFrame frame = new StackFrame(stackLevel, true);
                StackTrace trace = new StackTrace(frame);
                if (frame != null && trace != null) 
                {
                    MethodBase method = frame.GetMethod();
                    if (method != null)
                    {
                        clazz = method.DeclaringType.FullName + "." + method.Name;
                    }
                }
            }
            catch(Exception)
            {
            }

            return clazz;
        }

        /// <summary>
        /// File loggers are keyed by path, so Loggers writing the same file share one writer. Event
        /// loggers are keyed by "company - product".
        /// </summary>
        private string InternalLoggerKey {
            get{
                if (LogType != LogType.EVENT)
                {
                    return LogFilePath; 
                }
                else
                {
                        return CompanyName + " - " + ProductName; 
            }
        }
        }

        /// <summary>
        /// Matches the "-yyyy-MM-dd_HH-mm-ss-fff" suffix that TxtLogger adds when it renames a full
        /// log file; PurgeLogFiles uses it to find those copies.
        /// </summary>
        static public Regex VersionPattern = new Regex(@"-[0-9]{4}-[0-9]{2}-[0-9]{2}_[0-9]{2}-[0-9]{2}-[0-9]{2}-[0-9]{3}");
    }

}
