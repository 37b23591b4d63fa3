using System;

namespace TelroRel
{
    /// <summary>
    /// Contract a concrete logger implements; callers may pass only a message, since location and
    /// exception are optional.
    /// </summary>
    public interface IInternalLogger
    {
        void Log( String message, string location = "", Exception exception = null );
        void LogWarning( String message, string location = "", Exception exception = null );
        void LogError( String message, string location = "", Exception exception = null );
        /// <summary>
        /// Pushes out anything held back so far.
        /// </summary>
        void FlushLog( );

        bool IsLogging { get; }

        /// <summary>
        /// Settable on the contract, unlike the file settings below, which are read-only here.
        /// </summary>
        bool LogToOutputWindow { set; get; }

        /// <summary>
        /// Max size of a log file.  0 = unlimited.
        /// </summary>
        UInt64 LogFileMaxSize { get; }

        /// <summary>
        /// Current log file name.
        /// </summary>
        String LogFileName { get; }

        /// <summary>
        /// Current log file path.
        /// </summary>
        String LogFilePath { get; }

        /// <summary>
        /// Company Name that owns the log file.
        /// </summary>
        String CompanyName { get; }

        /// <summary>
        /// Product Name that owns the log file.
        /// </summary>
        String ProductName { get; }

    }
}
