/*
 * Holds the no-op logger and the XML file logger. XmlFileLogger adapts the base configuration to
 * XmlLogger, which keeps all its entries as children of one in-memory XmlDocument rooted at
 * Logger. A timer fires every second and, when entries have been added since the last save,
 * rewrites the whole document to the log file. ProcessExit stops the timer and saves once more.
 * Appends and saves lock the same document, so the timer thread and the logging threads do not
 * interleave.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Xml;

namespace TelroRel
{
    /// <summary>
    /// Used for LogType NULL. Every call is accepted and discarded, and every property reports
    /// false, zero or an empty string.
    /// </summary>
    public class NullLogger : IInternalLogger
    {
        public void Log( String message, string location = "", Exception exception = null ) { }
        public void LogWarning (String message, string location = "", Exception exception = null ) { }
        public void LogError ( String message, string location = "", Exception exception = null ) { }
        public void FlushLog() { }
        public bool IsLogging { get { return false; } }
        public bool LogToOutputWindow { set { } get { return false; } }
        public UInt64 LogFileMaxSize { get { return 0; } }
        public String LogFileName { get { return string.Empty; } }
        public String LogFilePath { get { return string.Empty; } }
        public String CompanyName { get { return string.Empty; } }
        public String ProductName { get { return string.Empty; } }
    }

    public class XmlFileLogger : BaseInternalLogger
    {
        private XmlLogger _xmlLogger;

        public XmlFileLogger()
        {
            Init();
        }

        public XmlFileLogger(System.Collections.Specialized.NameValueCollection settings)
        {
            _settings = settings;
            Init();
        }

        /// <summary>
        /// The extension must be set before base.Init so the default file name ends in .xml.
        /// Assigning the path to XmlLogger creates its directory.
        /// </summary>
        protected override void Init()
        {
            LogFileExt = ".xml";
            base.Init();
            _xmlLogger = new XmlLogger();
            _xmlLogger.Company = CompanyName;
            _xmlLogger.Product = ProductName;
            _xmlLogger.LogFilePath = LogFilePath;
        }

        /// <summary>
        /// Produces a self-closing LogEntry element as text. The message and location are escaped
        /// with SecurityElement.Escape so that quotes and angle brackets stay valid inside the
        /// attribute values. DoLog hands this text to XmlLogger, which parses it back into an
        /// element.
        /// </summary>
        protected override string FormatDetails(Severity severity, String message, string location = "", Exception ex = null)
        {
            return string.Format( "<LogEntry Time=\"{0}\" Severity=\"{1}\"{2}{3}",
                DateTime.Now.ToString(),
                severity.ToString(),
                string.IsNullOrEmpty( message ) ? string.Empty : " Message=\"" + SecurityElement.Escape( message.Replace( "\0", string.Empty ) ) + "\"",
                string.IsNullOrEmpty( location ) ? string.Empty : " Location=\"" + SecurityElement.Escape( location ) + "\""
                ) + GetExceptionInfo(ex) + " />";

        }

        protected override void DoLog(String msg, Exception ex = null)
        {
            _xmlLogger.Log( msg, LogToOutputWindow, ex );
        }

        #region implementation overrides

        /// <summary>
        /// The three overrides bypass FormatDetails and DoLog and let XmlLogger build the element
        /// from separate fields.
        /// </summary>
        public override void Log(string message, string location = "", Exception exception = null)
        {
            _xmlLogger.Log( Severity.INFORMATION, location, message, LogToOutputWindow, exception );
        }

        public override void LogWarning(string message, string location = "", Exception exception = null)
        {
            _xmlLogger.Log( Severity.WARNING, location, message, LogToOutputWindow, exception );
        }

        public override void LogError(string message, string location = "", Exception exception = null)
        {
            _xmlLogger.Log( Severity.ERROR, location, message, LogToOutputWindow, exception );
        }

        public override void FlushLog()
        {
            _xmlLogger.FlushLog();
        }

        #endregion
    }

    public class XmlLogger
    {
        /// <summary>
        /// The save timer starts at once, so a tick can come before LogFilePath is set; Save skips
        /// until the path is known.
        /// </summary>
        public XmlLogger()
        {
            // Create a new xml Log File
            _logFile = new XmlDocument();
            _rootNode = _logFile.CreateElement("Logger");
            _logFile.AppendChild(_rootNode);

            // Setup and start the Save timer
            _saveTimer = new System.Timers.Timer(1000);
            _saveTimer.Elapsed += OnSaveTimerElapsed;

            // Setup entries / timer            
            _numberOfLogEntries = 0;
            _saveTimer.Enabled = true;
            AppDomain.CurrentDomain.ProcessExit += OnApplicationExit;
        }

        public String LogFilePath
        {
            get
            {
                return _logFilePath;
            }

            // Creates the directory if it is missing. If that or the FileInfo construction fails,
            // the path keeps its previous value and the exception is dropped.
            set
            {
                try
                {
                    var fileInfo = new FileInfo(value);
                    if (!fileInfo.Directory.Exists)
                    {
                        Directory.CreateDirectory(fileInfo.Directory.FullName);
                    }

                    _logFilePath = value;
                }
                catch
                {
                }
            }
        }

        public String Company { get; set; }
        public String Product { get; set; }

        public void Log(Severity severity, string location, string message, bool logToOutputWindow = false, Exception ex = null)
        {        
            DoLog (severity, location, message, logToOutputWindow, ex);
        }

        public void Log(string message, bool logToOutputWindow, Exception ex = null)
        {        
            DoLog (message, logToOutputWindow, ex);
        }

        public void FlushLog()
        {
            SaveLogToDisk();
        }
        
        ///
        /// If someone is using the old logging system,
        /// this version formats the message and calls out to the new API.
        ///
        private void DoLog(String message, bool logToOutputWindow, Exception ex)
        {
            // The output window receives the raw text even if it later fails to parse.
            if (logToOutputWindow)
            {
                BaseInternalLogger.DoLogToOutputWindow(message, ex);
            }


            // The message must be a well-formed XML element. It is parsed into a separate
            // document, imported, and then given the exception details. Malformed text is only
            // traced, and that entry is lost.
            lock (_logFile)
            {
                lock (_rootNode)
                {
                    try
                    {
                        XmlDocument fragment = new XmlDocument();
                        fragment.LoadXml(message);
                        XmlElement element = (XmlElement)_logFile.ImportNode(fragment.DocumentElement, true);

                        if (ex != null)
                        {
                            element = AddExceptionInfo(element, ex);
                        }

                        _rootNode.AppendChild(element);
                        return;
                    }
                    catch (Exception loggingException)
                    {
                        Trace.WriteLine(loggingException.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Location and message must be non-null, because NUL characters are stripped from both
        /// before the try block.
        /// </summary>
        private void DoLog(Severity severity, string location, String message, bool logToOutputWindow, Exception ex = null)
        {
            // Remove any leading or trailing NULL Seperator
            location = location.Replace("\0", string.Empty);
            message = message.Replace("\0", string.Empty);

            if (logToOutputWindow)
            {
                DoLogToOutputWindow(severity, location, message, ex);
            }

            // Both DoLog overloads take _logFile and then _rootNode, in that order, and Save also
            // takes _logFile, so appends and saves exclude each other.
            lock (_logFile)
            {
                lock (_rootNode)
                {
                    try
                    {
                        XmlElement element = _logFile.CreateElement("LogEntry");

                        if (ex == null)
                        {
                            element = AddElementNodes(element, severity, location, message, "");
                        }
                        else
                        {
                            // With an exception, its message is appended to the text and its
                            // Source fills the Source attribute. For "save failed" and an
                            // exception message "denied", the Message attribute reads "save
                            // failed, denied".
                            element = AddElementNodes(element, severity, location, message + ", " + ex.Message, ex.Source);
                            element = AddExceptionInfo(element, ex);
                        }

                        _rootNode.AppendChild(element);
                        return;
                    }
                    catch (Exception ex2)
                    {
                        Trace.WriteLine(ex2.ToString());
                    }
                }
            }
        }

        private void DoLogToOutputWindow(
            Severity severity,
            string location,
            string message,
            Exception ex = null)
        {
            // Empty messages are not echoed, but they are still added to the document.
            if (message.Length == 0)
            {
                return;
            }

            BaseInternalLogger.DoLogToOutputWindow(severity, location, message, ex);
        }

        /// <summary>
        /// Writes the five attributes Time, Severity, Location, Message and Source in that order,
        /// with Source empty when there is no exception. A failure is traced, and the element is
        /// returned with whatever attributes were already added.
        /// </summary>
        private XmlElement AddElementNodes(XmlElement element, Severity severity, string location, String message, String source)
        {
            try
            {
                XmlAttribute nameAttr = _logFile.CreateAttribute("Time");
                nameAttr.Value = DateTime.Now.ToString();
                element.Attributes.Append(nameAttr);

                nameAttr = _logFile.CreateAttribute("Severity");
                nameAttr.Value = severity.ToString();
                element.Attributes.Append(nameAttr);

                nameAttr = _logFile.CreateAttribute("Location");
                nameAttr.Value = location;
                element.Attributes.Append(nameAttr);

                nameAttr = _logFile.CreateAttribute("Message");
                nameAttr.Value = message;
                element.Attributes.Append(nameAttr);

                nameAttr = _logFile.CreateAttribute("Source");
                nameAttr.Value = source;
                element.Attributes.Append(nameAttr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            return element;
        }

        private XmlElement AddExceptionInfo(XmlElement element, Exception e)
        {
            if (e == null)
            {
                return element;
            }

            // InnerText must be set before the children are appended, because assigning it
            // replaces all child nodes. Each inner exception in the chain then becomes a flat
            // sibling InnerException element, not a nested one.
            element.InnerText = e.StackTrace;

            if (e.InnerException != null)
            {
                for (Exception subException = e.InnerException; subException != null; subException = subException.InnerException)
                {
                    AddExceptionDetails(element, subException);
                }
            }

            return element;
        }

        private void AddExceptionDetails(XmlElement parentElement, Exception e)
        {
            try
            {
                XmlElement innerException = _logFile.CreateElement("InnerException");

                XmlAttribute nameAttr = _logFile.CreateAttribute("Message");
                nameAttr.Value = e.Message;
                innerException.Attributes.Append(nameAttr);

                nameAttr = _logFile.CreateAttribute("Source");
                nameAttr.Value = e.Source;
                innerException.Attributes.Append(nameAttr);

                innerException.InnerText = e.StackTrace;
                parentElement.AppendChild(innerException);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// This method actually saves the log file to disk.
        /// </summary>
        private bool Save()
        {
            if (_logFile == null)
            {
                return false;
            }

            bool success = true;
            lock (_logFile)
            {
                try
                {
                    // Saves only when the root has more children than at the last save, and only
                    // once a path is known. Each save rewrites the whole document, so the file
                    // holds every entry this XmlLogger has collected.
                    if (_numberOfLogEntries < _rootNode.ChildNodes.Count && _logFilePath != null)
                    {
                        _numberOfLogEntries = _rootNode.ChildNodes.Count;

                        lock (this)
                        {
                            _logFile.Save(_logFilePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Disables the timer first so no further tick starts around the final save.
        /// </summary>
        private void OnApplicationExit(object sender, EventArgs e)
        {
            _saveTimer.Enabled = false;
            Save();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why Save locks the
        /// document.
        /// </summary>
        private void OnSaveTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SaveLogToDisk();
        }

        private void SaveLogToDisk()
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private string _logFilePath;
        private XmlDocument _logFile;
        private XmlElement _rootNode;
        private System.Timers.Timer _saveTimer;

        private int _numberOfLogEntries;
    }
}
