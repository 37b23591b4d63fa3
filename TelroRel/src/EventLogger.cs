/*
 * Writes log entries to a Windows event log. Init runs the base configuration, then picks the log
 * (default Application) and the source (default the product name), and registers the source if the
 * check says it is missing. Informational messages go through the base Log, FormatDetails and
 * DoLog. Warnings and errors are formatted here so each can be written with its own entry type.
 * The existence check, source creation and writes all go through virtual Entry* methods, so tests
 * can replace them.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Security;

namespace TelroRel
{
    /// <summary>
    /// 
    /// Logs to the Windows Event Log.
    /// 
    /// Windows Event Log LogFilePath is set as the following:
    /// 	Show Windows Event Log: Select Run...> Eventvwr
    /// 
    /// Reference: http://msdn.microsoft.com/en-us/library/system.diagnostics.eventlog.writeentry(v=VS.100).aspx
    /// Reference: http://msdn.microsoft.com/en-us/library/system.diagnostics.eventlog.createeventsource(v=VS.100).aspx
    /// </summary>
    public class EventLogger : BaseInternalLogger
    {
        /// <summary>
        /// 
        /// Constructor
        /// 
        /// </summary>
        public EventLogger()
        {
            Init();
        }

        /// <summary>
        /// 
        /// Constructor
        /// 
        /// </summary>
        public EventLogger(NameValueCollection settings)
        {
            // Must be stored before Init, which reads every value from _settings.
            _settings = settings;
            Init();
        }

        private string EventLogName { get; set; }
        private string EventLogSource { get; set; }

        protected override void Init()
        {
            base.Init();

            EventLogName = _settings["EventLogName"];
            if (string.IsNullOrEmpty( EventLogName ))
            {
                EventLogName = "Application";
            }

            EventLogSource = _settings["EventLogSource"];
            if (string.IsNullOrEmpty( EventLogSource ))
            {
                EventLogSource = ProductName;
            }

            // Registration is attempted whenever the check reports the source as missing,
            // including when the check itself failed for lack of permission and returned false.
            if (!EntryLogSourceExists( EventLogSource ))
            {
                EntryLogCreateEventSource(EventLogSource, EventLogName);
            }
        }

        #region Implementation Overrides

        /// <summary>
        /// Reached only from the base Log, so every entry written here is an Information entry with
        /// event id 0. The message already carries the exception text added by FormatDetails.
        /// </summary>
        protected override void DoLog(string message, Exception ex = null)
        {
            EntryLogWriteEntry( EventLogSource, message, EventLogEntryType.Information, 0 );
        }

        /// <summary>
        /// Overridden instead of going through DoLog so the entry can carry the Warning type;
        /// LogError does the same for the Error type.
        /// </summary>
        public override void LogWarning(string message, string location = "", Exception exception = null)
        {
            EntryLogWriteEntry( EventLogSource, FormatDetails( Severity.WARNING, message, location, exception ), EventLogEntryType.Warning, 0 );
        }

        public override void LogError(string message, string location = "", Exception exception = null)
        {
            EntryLogWriteEntry( EventLogSource, FormatDetails( Severity.ERROR, message, location, exception ), EventLogEntryType.Error, 0 );
        }

        public override void FlushLog()
        {
        }
        #endregion

        #region EventLog methods
        // These methods are virtualized so that they can be stubbed for unit testing.

        /// <summary>
        /// 
        /// Determines if the source already exists on the logging system
        /// 
        /// Source is usually the application's name.
        /// 		
        /// </summary>
        protected virtual bool EntryLogSourceExists(String source)
        {
            // A SecurityException is printed to the console and treated as not found; any other
            // exception reaches the caller.
            bool found = false;
            try
            {
                found = EventLog.SourceExists(source);
            }
            catch (SecurityException se)
            {
                Console.WriteLine("EventLogger.EntryLogSourceExists threw an exception: " + se.ToString());
            }

            return found;
        }

        /// <summary>
        /// 
        /// Creates a new source on the logging system.        
        /// 
        /// </summary>
        protected virtual bool EntryLogCreateEventSource(String source, String log)
        {
            // Returns true when the source was created and false after a SecurityException. Any
            // other exception propagates through Init to the constructor.
            try
            {
                EventLog.CreateEventSource(source, log);
                return true;
            }
            catch (SecurityException se)
            {
                Console.WriteLine("EventLogger.EntryLogCreateEventSource threw an exception: " + se.ToString());
            }

            return false;
        }

        /// <summary>
        /// 
        /// Writes to the logging system.        
        /// 
        /// </summary>
        protected virtual void EntryLogWriteEntry(String source, String message, EventLogEntryType entryType, int eventId)
        {
            EventLog.WriteEntry( source, message, entryType, eventId );
        }

        /// <summary>
        /// 
        /// Dumps all entries
        /// 
        /// </summary>
        private void DumpEntries()
        {
            // Prints the log name, then the source of each entry in the configured log whose
            // source matches this logger's source.
            using (EventLog el = new EventLog( EventLogName ))
            {
                Console.WriteLine( "Log: " + EventLogName );
                foreach (EventLogEntry e in el.Entries)
                {
                    if (e.Source == EventLogSource)
                    {
                        Console.WriteLine("\t" + e.Source);
                    }
                }
            }
        }

        #endregion
    }
}
