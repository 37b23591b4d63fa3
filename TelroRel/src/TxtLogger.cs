/*
 * Appends log lines to a text file through one StreamWriter guarded by _syncRoot. The writer
 * buffers lines, and a one-second timer flushes them when new lines were written. It then checks
 * the file size and, past the limit, renames the file with a timestamp, deletes older renamed
 * copies beyond a fixed count and reopens a fresh file at the same path. The timer uses TryEnter,
 * so a tick that finds a write in progress skips its work until the next second. ProcessExit
 * closes the writer, which writes out anything still buffered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TelroRel
{
    /// <summary>
    /// Logger which logs to a txt file.
    /// </summary>
    public class TxtLogger
    {
        /// <summary>
        /// The timer starts before LogFilePath is set; until a writer exists, Save returns without
        /// doing anything.
        /// </summary>
        public TxtLogger()
        {
            _saveTimer = new System.Timers.Timer(1000);
            _saveTimer.Elapsed += OnSaveTimerElapsed;
            _currentEntryCount = 0;
            _lastEntryCount = 0;
            _saveTimer.Enabled = true;
            AppDomain.CurrentDomain.ProcessExit += OnApplicationExit;
        }

        public String LogFilePath
        {
            get
            {
                return _logFilePath;
            }

            set
            {
                // Setting the same path again keeps the open writer. A new path flushes and closes
                // the old writer, creates the directory if needed and opens the new file for
                // appending.
                if (value == _logFilePath) { return; }

                lock (_syncRoot)
                {
                    try
                    {
                        var fileInfo = new FileInfo(value);
                        if (!fileInfo.Directory.Exists)
                        {
                            Directory.CreateDirectory(fileInfo.Directory.FullName);
                        }

                        _logFilePath = value;

                        if (_logFile != null && _logFile.BaseStream != null)
                        {
                            try
                            {
                                _logFile.Flush();
                                _logFile.Close();
                            }
                            catch
                            {
                                // nothing to do
                            }
                        }
                        
                        _logFile = new StreamWriter(_logFilePath, append: true);
                    }
                    catch
                    {
                        // nothing to do
                    }
                }
            }
        }

        public UInt64 LogFileMaxSize
        {
            get
            {
                return _logFileMaxSize;
            }
            set{
            _logFileMaxSize = value;
            }
        }
        public String Company { get; set; }
        public String Product { get; set; }

        /// <summary>
        /// Logs with the old logging system.
        /// </summary>
        /// <param name="msg">Log message.</param>
        /// <param name="logToOutputWindow">If set to <c>true</c> log to output window.</param>
        /// <param name="ex">Exception.</param>
        public void Log(string msg, bool logToOutputWindow, Exception ex = null)
        {
            DoLog(msg, logToOutputWindow, ex);
        }

        public void FlushLog()
        {
            SaveLogToDisk();        
        }

        private void DoLog(String msg, bool logToOutputWindow, Exception ex = null)
        {
            try
            {
                if (logToOutputWindow)
                {
                    BaseInternalLogger.DoLogToOutputWindow(msg, ex);
                }

                lock (_syncRoot)
                {
                    // A closed StreamWriter reports a null BaseStream, so a writer closed
                    // elsewhere, for example by the exit handler, is replaced here. With no writer
                    // yet, one is opened at LogFilePath.
                    if (_logFile != null && _logFile.BaseStream == null)
                    {
                        _logFile.Close();
                        _logFile = new StreamWriter(LogFilePath, append: true);
                    }
                    else if (_logFile == null)
                    {
                        _logFile = new StreamWriter(LogFilePath, append: true);
                    }

                    try
                    {
                        // The exception chain is appended to the line. The count rises only after
                        // a successful write, so Save flushes only when something new was written.
                        msg += BaseInternalLogger.GetExceptionInfo(ex);
                        _logFile.WriteLine(msg);
                        _currentEntryCount++;
                    }
                    catch (Exception loggingException)
                    {
                        Trace.WriteLine(loggingException.ToString());
                    }
                }
            }
            catch (Exception loggingException)
            {
                Trace.WriteLine(loggingException.ToString());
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

            // Try to get the lock.  If we can't just return to the main loop and try again later.
            if (System.Threading.Monitor.TryEnter( _syncRoot ))
            {
                try
                {
                    // Flushing pushes buffered lines to the file; with no new lines since the last
                    // flush, nothing is done.
                    if (_lastEntryCount < _currentEntryCount && LogFilePath != null)
                    {
                        _lastEntryCount = _currentEntryCount;
                        _logFile.Flush();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                    success = false;
                }
                finally
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }

            return success;
        }
        
        private void CheckLogSize()
        {
            // A maximum of 0 disables rolling.
            if (_logFileMaxSize == 0)
            {
                return;
            }
            // Try to get the lock.  If we can't just return to the main loop and try again later.
            if (System.Threading.Monitor.TryEnter(_syncRoot))
            {
                try
                {
                    var fileInfo = new FileInfo(LogFilePath);

                    if (!fileInfo.Exists)
                    {
                        // Returning here still runs the finally block, so the lock is released.
                        return;
                    }

                    // Integer division truncates to whole megabytes, and the test is strictly
                    // greater. With the default of 16, the file rolls only once it reaches 17 MB
                    // (17,825,792 bytes); a 16.9 MB file counts as 16 and stays.
                    long fileSizeInMB = fileInfo.Length / (1024 * 1024);

                    if (_logFileMaxSize < (ulong)fileSizeInMB && _logFile != null && _logFile.BaseStream != null)
                    {
                        try
                        {
                            // The writer must be closed before the rename. Reopening then creates
                            // a new empty file at the original path.
                            _logFile.Close();
                            VersionLogFile();
                            _logFile = new StreamWriter(LogFilePath, append: true);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
                finally
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }
        }

        /// <summary>
        /// Opens the log file (readonly) clones it with a name change:
        /// 	Whatever.log becomes Whatever-{#timestamp}.log
        /// </summary>
        private void VersionLogFile()
        {
            try
            {
                string extension = Path.GetExtension( LogFilePath );
                string logFileName = Path.GetFileNameWithoutExtension( LogFilePath );
                string directory = Path.GetDirectoryName( LogFilePath );
                // For C.txt this yields C-yyyy-MM-dd_HH-mm-ss-fff.txt, filled with the current
                // time, in the same directory; this is the form Logger.VersionPattern matches.
                string timeStamp = DateTime.Now.ToString("-yyyy-MM-dd_HH-mm-ss-fff");

                var logFilePath = Path.Combine(directory, logFileName + timeStamp + extension);

                File.Move(LogFilePath, logFilePath);

                PurgeLogFiles();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private void PurgeLogFiles()
        {
            try
            {
                var extension = Path.GetExtension( LogFilePath );
                // Combines the file name, the timestamp pattern and the extension, so renamed
                // copies of this log match but the live file without a timestamp does not.
                var filename = Path.GetFileNameWithoutExtension(LogFilePath) + Logger.VersionPattern + extension;   
                var regex = new System.Text.RegularExpressions.Regex(filename);

                var logDirectory = new DirectoryInfo(Path.GetDirectoryName(LogFilePath));
                var files = logDirectory.GetFiles().Where(file => regex.IsMatch(file.Name)).ToList();

                files = files.OrderByDescending(file => file.LastWriteTime).ToList();

                if (files.Count == 0) { return; }

                // The list is sorted newest first, so this removes the oldest match from the list
                // and it is never deleted here. Of the rest, the newest _logFilesToKeep are kept.
                // With six renamed copies ranked 1 (newest) to 6 (oldest), copies 4 and 5 are
                // deleted.
                files.RemoveAt(files.Count - 1);

                var filesToKeep = new List<FileInfo>(files.Take(Math.Max(0, _logFilesToKeep)));

                foreach (var file in files.Except(filesToKeep).OfType<FileInfo>())
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private void OnApplicationExit(object sender, EventArgs e)
        {            
            try
            {
                // Closing writes out what the writer still buffers. A log call after this reopens
                // the file in DoLog, because the closed writer has a null BaseStream.
                if (_logFile != null)
                {
                    _logFile.Close();
                }
            }
            catch
            {
                // nothing to do
            }
        }

        private void OnSaveTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SaveLogToDisk();
        }

        /// <summary>
        /// Saves the log to disk, and then check for exceeding the max file size.
        /// </summary>
        private void SaveLogToDisk()
        {
            try
            {
                // Flushing comes before the size check so the measured length includes the
                // buffered lines. FlushLog also runs this, so an explicit flush can roll the file
                // too.
                Save();
                CheckLogSize();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private object _syncRoot = new object();
        /// <summary>
        /// Number of newest renamed copies that PurgeLogFiles keeps besides the oldest one.
        /// </summary>
        private const int _logFilesToKeep = 3;
        private string _logFilePath = string.Empty;
        private ulong _logFileMaxSize = BaseInternalLogger.DefaultLogFileMaxSize;
        private StreamWriter _logFile = null;
        private System.Timers.Timer _saveTimer = null;        
        /// <summary>
        /// _currentEntryCount counts the lines written, and _lastEntryCount holds its value at the
        /// last flush; both change only under _syncRoot.
        /// </summary>
        private int _currentEntryCount = 0;
        private int _lastEntryCount = 0;
    }
}
