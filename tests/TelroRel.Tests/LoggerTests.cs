/*
 * Exercises Logger in its text, XML, event-log and null modes, with each test writing into its own
 * temporary folder and reading the result back. A test builds a Logger either from explicit
 * arguments or from a NameValueCollection of settings. It logs through Log, LogWarning or
 * LogError, and for file logs it calls FlushLog before reading the file. Exceptions are produced
 * by really throwing them, so they carry stack traces that the assertions look for.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using TelroRel;
using Xunit;

namespace TelroRel.Tests
{
    public class LoggerTests
    {
        #region helpers

        private static string NewFolder()
        {
            // A fresh GUID per call gives each test an empty folder of its own, which checks such
            // as counting files in the folder rely on.
            string folder = Path.Combine(Path.GetTempPath(), "TelroRel.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string ReadShared(string path)
        {
            // Sharing ReadWrite and Delete lets the file be read while a logger may still hold it
            // open for writing, which File.ReadAllText's read-only sharing would not allow.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Throwing and catching fills in the stack trace, which a newly constructed exception
        /// would not have.
        /// </summary>
        private static Exception Thrown(string message, Exception inner = null)
        {
            try
            {
                throw new InvalidOperationException(message, inner);
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        private class CollectingListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { lock (Lines) { Lines.Add(message); } }
            /// <summary>
            /// Routing WriteLine through Write stores each traced message as one item, so a test
            /// can search for a single line.
            /// </summary>
            public override void WriteLine(string message) { Write(message); }
        }

        #endregion

        [Fact]
        public void TxtLoggerWritesSeverityMessageLocationAndExceptionInfo()
        {
            string folder = NewFolder();
            var logger = new Logger(LogType.TXT, "Acme", "Tool", "tool.txt", folder);

            logger.LogError("disk not found", "Setup.Run", Thrown("outer", new ArgumentException("inner cause")));
            logger.FlushLog();

            string text = ReadShared(Path.Combine(folder, "tool.txt"));
            Assert.Contains("Severity=ERROR Message=disk not found Location=Setup.Run", text);
            // The CRLF-separated heading followed by the text shows that the message section is
            // written for the outer exception and again for its inner exception.
            Assert.Contains("Message\r\nouter", text);
            Assert.Contains("Message\r\ninner cause", text);
            Assert.Contains("Stack trace\r\n", text);
        }

        [Fact]
        public void LoggersOfOneFileLoggingAtOnceLoseNoEntry()
        {
            const int threads = 8;
            // Ten rounds of eight separate Logger instances on one file repeat the race, because a
            // single round may not collide.
            for (int round = 0; round < 10; round++)
            {
                string folder = NewFolder();
                var barrier = new Barrier(threads);
                Thread[] started = Enumerable.Range(0, threads).Select(i =>
                {
                    var logger = new Logger(LogType.TXT, "Acme", "Tool", "race.txt", folder);
                    var thread = new Thread(() =>
                    {
                        // The barrier holds every thread until all eight are ready, so the Log
                        // calls start as close together as possible.
                        barrier.SignalAndWait();
                        logger.Log("entry " + i, "Worker");
                    });
                    thread.Start();
                    return thread;
                }).ToArray();
                foreach (Thread thread in started)
                {
                    thread.Join();
                }
                // A separate instance on the same file performs the flush, so the test expects
                // pending entries from all eight loggers to reach the file through any instance's
                // FlushLog.
                new Logger(LogType.TXT, "Acme", "Tool", "race.txt", folder).FlushLog();

                string text = ReadShared(Path.Combine(folder, "race.txt"));
                // The trailing space marks where the message ends, since the text format follows
                // it with the Location field.
                Assert.All(Enumerable.Range(0, threads), i => Assert.Contains("Message=entry " + i + " ", text));
            }
        }

        [Fact]
        public void TxtLoggerVersionsPastMaxSizeAndPurgesOldVersions()
        {
            string folder = NewFolder();
            string[] old = Enumerable.Range(1, 5).Select(i => Path.Combine(folder, "big-2020-01-0" + i + "_10-00-00-000.txt")).ToArray();
            for (int i = 0; i < old.Length; i++)
            {
                File.WriteAllText(old[i], "old");
                // Last-write times one day apart make old[0] the oldest and old[4] the newest of
                // the five versions.
                File.SetLastWriteTime(old[i], new DateTime(2020, 1, 1 + i));
            }
            // The sixth argument lowers the size limit to 1, against the default of 16.
            var logger = new Logger(LogType.TXT, "Acme", "Tool", "big.txt", folder, 1);

            // A bit over two million characters exceeds the limit of 1. The following Log then
            // turns big.txt into a new version and starts a fresh file holding only the later
            // entry.
            logger.Log(new string('x', 2 * 1024 * 1024 + 10), "Fill");
            logger.FlushLog();
            logger.Log("after versioning", "Next");
            logger.FlushLog();

            // VersionPattern selects only the versioned names, so big.txt itself is not counted.
            // Five old versions plus the new one make six, and four are expected to remain.
            string[] versions = Directory.GetFiles(folder).Select(Path.GetFileName).Where(name => Logger.VersionPattern.IsMatch(name)).ToArray();
            // The newest three versions stay, and so does the oldest; the others are purged.
            Assert.Equal(4, versions.Length);
            Assert.Contains(Path.GetFileName(old[0]), versions);
            Assert.Contains(Path.GetFileName(old[4]), versions);
            Assert.Contains(Path.GetFileName(old[3]), versions);
            Assert.DoesNotContain(Path.GetFileName(old[1]), versions);
            Assert.DoesNotContain(Path.GetFileName(old[2]), versions);
            string current = ReadShared(Path.Combine(folder, "big.txt"));
            Assert.Contains("Message=after versioning", current);
            Assert.DoesNotContain("xxxx", current);
        }

        [Fact]
        public void XmlLoggerWritesLogEntriesWithInnerExceptions()
        {
            string folder = NewFolder();
            var logger = new Logger(LogType.XML, "Acme", "Tool", "tool.xml", folder);

            logger.Log("started", "Main");
            logger.LogWarning("slow", "Worker", Thrown("outer", Thrown("first inner", new ArgumentException("second inner"))));
            logger.FlushLog();

            var document = new XmlDocument();
            document.Load(Path.Combine(folder, "tool.xml"));
            // Entries are expected as LogEntry children of a Logger root element.
            XmlNodeList entries = document.SelectNodes("/Logger/LogEntry");
            Assert.Equal(2, entries.Count);
            var first = (XmlElement)entries[0];
            Assert.Equal("INFORMATION", first.GetAttribute("Severity"));
            Assert.Equal("Main", first.GetAttribute("Location"));
            Assert.Equal("started", first.GetAttribute("Message"));
            var second = (XmlElement)entries[1];
            Assert.Equal("WARNING", second.GetAttribute("Severity"));
            // The log message and the exception message are joined with a comma and a space.
            Assert.Equal("slow, outer", second.GetAttribute("Message"));
            Assert.NotEqual(string.Empty, second.GetAttribute("Source"));
            // Both inner exceptions appear as sibling InnerException elements in order from outer
            // to inner, not nested inside each other.
            string[] inner = second.SelectNodes("InnerException").Cast<XmlElement>().Select(e => e.GetAttribute("Message")).ToArray();
            Assert.Equal(new[] { "first inner", "second inner" }, inner);

            // The old logging path hands over an entry that the caller has formatted.
            var oldPath = new XmlLogger { LogFilePath = Path.Combine(folder, "old.xml") };
            oldPath.Log("<LogEntry Severity=\"ERROR\" Message=\"formatted\" />", false, Thrown("cause"));
            oldPath.FlushLog();

            document.Load(Path.Combine(folder, "old.xml"));
            var formatted = (XmlElement)document.SelectSingleNode("/Logger/LogEntry");
            Assert.Equal("formatted", formatted.GetAttribute("Message"));
            // The stack trace of the thrown exception, which names the Thrown method, is expected
            // inside the caller-formatted entry.
            Assert.Contains(nameof(Thrown), formatted.InnerText);
        }

        [Fact]
        public void EventLoggerWritesEntriesToTheEventLog()
        {
            string store = NewFolder();
            // Points Mono's EventLog implementation at a local folder, so entries land in the
            // test's own store.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + store);
            // A unique source name lets the query below pick out only this run's entries. The
            // second constructor argument is expected to become the event source.
            string source = "TelroRelTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var logger = new Logger(LogType.EVENT, "Acme", source);

            logger.Log("service started", "Main");
            logger.LogError("service failed", "Main", Thrown("no disk"));

            using (var eventLog = new EventLog("Application"))
            {
                EventLogEntry[] entries = eventLog.Entries.Cast<EventLogEntry>().Where(e => e.Source == source).ToArray();
                Assert.Equal(2, entries.Length);
                // Each severity is expected to map to an event entry type: INFORMATION to
                // Information and ERROR to Error.
                Assert.Equal(EventLogEntryType.Information, entries[0].EntryType);
                Assert.Contains("Severity=INFORMATION Message=service started Location=Main", entries[0].Message);
                Assert.Equal(EventLogEntryType.Error, entries[1].EntryType);
                Assert.Contains("Severity=ERROR Message=service failed Location=Main", entries[1].Message);
                Assert.Contains("Message\r\nno disk", entries[1].Message);
            }
        }

        [Fact]
        public void NullOrMissingLogTypeWritesNothing()
        {
            string folder = NewFolder();
            string path = Path.Combine(folder, "none.txt");
            var loggers = new[]
            {
                new Logger(LogType.NULL, "Acme", "Tool", "none.txt", folder),
                new Logger(new NameValueCollection { { "LogFilePath", path } })
            };

            foreach (Logger logger in loggers)
            {
                logger.Log("ignored", "Main");
                logger.LogError("ignored", "Main", Thrown("ignored"));
                logger.FlushLog();

                Assert.Equal(LogType.NULL, logger.LogType);
                Assert.False(logger.IsLogging);
            }
            // Neither logger may create a file, not even on FlushLog.
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void SettingsComeFromTheCollectionWithDefaults()
        {
            // The lowercase "txt" here and "Xml" below are expected to parse regardless of case.
            var defaults = new Logger(new NameValueCollection { { "LogType", "txt" } });
            string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            Assert.Equal(LogType.TXT, defaults.LogType);
            Assert.Equal("ObsaVio", defaults.CompanyName);
            Assert.Equal("ObsaVio", defaults.ProductName);
            Assert.Equal("ObsaVio.log", defaults.LogFileName);
            // The default path is expected to be built as common application data, then company,
            // Logs, product, and product name with the .log extension.
            Assert.Equal(Path.Combine(common, "ObsaVio", "Logs", "ObsaVio", "ObsaVio.log"), defaults.LogFilePath);
            Assert.Equal(16UL, defaults.LogFileMaxSize);

            var given = new Logger(new NameValueCollection
            {
                { "LogType", "Xml" }, { "CompanyName", "Acme" }, { "AppName", "Tool" }, { "LogFileMaxSize", "5" }
            });

            Assert.Equal(LogType.XML, given.LogType);
            // The AppName key sets ProductName, which also names the log file.
            Assert.Equal("Tool", given.ProductName);
            Assert.Equal(Path.Combine(common, "Acme", "Logs", "Tool", "Tool.log"), given.LogFilePath);
            Assert.Equal(5UL, given.LogFileMaxSize);

            // A missing or unreadable size keeps the default of 16 MB.
            string folder = NewFolder();
            var missing = new Logger(new NameValueCollection { { "LogType", "TXT" }, { "LogFilePath", Path.Combine(folder, "missing.txt") } });
            var unreadable = new Logger(new NameValueCollection
            {
                { "LogType", "TXT" }, { "LogFilePath", Path.Combine(folder, "unreadable.txt") }, { "LogFileMaxSize", "large" }
            });

            // InternalLogger is expected to receive the same size as the Logger itself.
            Assert.Equal(16UL, missing.InternalLogger.LogFileMaxSize);
            Assert.Equal(16UL, unreadable.LogFileMaxSize);
            Assert.Equal(16UL, unreadable.InternalLogger.LogFileMaxSize);
        }

        [Theory]
        [InlineData(LogType.TXT, "out.txt")]
        [InlineData(LogType.XML, "out.xml")]
        public void LogToOutputWindowSendsEntryToTrace(LogType type, string fileName)
        {
            var listener = new CollectingListener();
            // Trace.Listeners is process-wide, so the finally block removes the listener even when
            // an assertion fails.
            Trace.Listeners.Add(listener);
            try
            {
                var logger = new Logger(type, "Acme", "Tool", fileName, NewFolder());
                logger.LogToOutputWindow = true;

                logger.LogWarning("watch this " + type, "Probe", Thrown("reason " + type));

                string traced;
                lock (listener.Lines)
                {
                    // SingleOrDefault fails if the entry was traced more than once. The type in
                    // the message keeps the two theory cases apart.
                    traced = listener.Lines.SingleOrDefault(line => line.Contains("watch this " + type));
                }
                Assert.NotNull(traced);
                Assert.Contains("Severity=WARNING", traced);
                Assert.Contains("Probe", traced);
                Assert.Contains("Message\r\nreason " + type, traced);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StackFrameLevelFillsAnEmptyLocation()
        {
            string folder = NewFolder();
            var logger = new Logger(LogType.TXT, "Acme", "Tool", "where.txt", folder);

            // The fourth argument is a stack frame level. An empty location is expected to be
            // filled with the caller's full type name and method name, while the explicit location
            // in the next call is kept as given.
            logger.Log("located", "", null, 2);
            logger.Log("given", "Explicit", null, 2);
            logger.FlushLog();

            string text = ReadShared(Path.Combine(folder, "where.txt"));
            Assert.Contains("Message=located Location=" + typeof(LoggerTests).FullName + "." + nameof(StackFrameLevelFillsAnEmptyLocation), text);
            Assert.Contains("Message=given Location=Explicit", text);
        }
    }
}
