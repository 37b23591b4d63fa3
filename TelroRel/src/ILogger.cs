using System;

namespace TelroRel
{
    /// <summary>
    /// Definitions for LogMessage and LogError which vary from the obvious in that
    /// they have default parameters.
    /// </summary>
    public delegate void LogMessageDelegate<T1, T2>( string message, string location = null );
    /// <summary>
    /// Location and exception default to null, so a caller may pass only the message.
    /// </summary>
    public delegate void LogErrorDelegate<T1, T2, T3>( string message, string location = null, Exception exception = null );

	/// <summary>
	/// 
	/// Defines the basic Logger contract for TelroRel
	///
    /// LogType
    ///
    /// Config file based LogFilePath option: <see cref="TelroRel.LogType" />
    /// 
	/// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Callback for logging a message.
        /// </summary>
        LogMessageDelegate<string, string> LogMessage { get; set; }

        /// <summary>
        /// Callback for logging an error.
        /// </summary>
        LogErrorDelegate<string, string, System.Exception> LogError { get; set; }
    }
}
