namespace TelroRel
{
    /// <summary>
    /// Explicit numbers keep each member's value fixed even if members are reordered or added.
    /// </summary>
    public enum LogType
	{
        /// <summary>
        /// Logs current LogType and LogFilePath to Windows Event Log app.
        /// </summary>
        EVENT = 0,
        
        /// <summary>
        /// Logs basic LogType and LogFilePath info to .txt file, which verions at a specified file size.  
        /// </summary>
        TXT = 1,
        
        /// <summary>
        /// Logs full metrics of LogType and LogFilePath info to an XML file format.  
        /// File Does not version.
        /// </summary>
        XML = 2,
        
        /// <summary>
        /// Logger will not output or save logging information.
        /// Logging API will still take method calls of same format.
        /// </summary>
        NULL = 3
    }
}
