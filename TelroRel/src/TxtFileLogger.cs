/*
 * Adapts the base configuration to a TxtLogger. Init sets the .txt extension before base.Init so
 * the default name uses it, then gives path, size limit and names to a new TxtLogger. Each
 * formatted line from DoLog is written through it.
 */
using System;
using System.Collections.Specialized;
namespace TelroRel
{
    public class TxtFileLogger : BaseInternalLogger
    {
        public TxtFileLogger()
        {
            Init();
        }

        public TxtFileLogger(NameValueCollection settings)
        {
            _settings = settings;
            Init();
        }

        protected override void Init()
        {
            LogFileExt = ".txt";
            base.Init();
            _txtLogger = new TxtLogger();
            _txtLogger.LogFilePath = LogFilePath;
            _txtLogger.LogFileMaxSize = LogFileMaxSize;
            _txtLogger.Company = CompanyName;
            _txtLogger.Product = ProductName;
        }

        protected override void DoLog(String msg, Exception ex = null)
        {
            _txtLogger.Log(msg, LogToOutputWindow, ex);
        }        

        public override void FlushLog()
        {
            _txtLogger.FlushLog();
        }

        private TxtLogger _txtLogger;
    }
}
