/*
 * Wraps a static NLog logger that writes to a text file in the application-data folder. InitLogger
 * must run first, because it sets the file path that ClearLog and GetLogString use. Before it runs
 * the path is empty, so File.Exists fails: ClearLog does nothing and GetLogString returns an empty
 * string. Error with an exception also reports that exception to App Center Crashes.
 */
using System;
using System.IO;
using Microsoft.AppCenter.Crashes;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace SolveTro.Utility.Logs
{
    public class BraroLioQOderLogger
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public static void InitLogger()
        {
            try
            {
                var config = new LoggingConfiguration();
                // Sets the shared path before the target is built, so the read and clear methods
                // work on the same file NLog writes.
                _fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BraroLioQOderLogger.txt");

                var logfile = new FileTarget("logfile") {FileName = _fileName};
                logfile.KeepFileOpen = true;
                logfile.LineEnding = LineEndingMode.CRLF;
                // 10 * 1024 = 10240 bytes, so the log is archived once it grows past about 10 KB.
                logfile.ArchiveAboveSize = 10 * 1024L;
                logfile.Layout = Layout.FromString("${longdate} ${logger} ${message}${exception:format=ToString}");

                // Covers the Debug, Info, Warn and Error levels; Trace and Fatal are not written.
                config.AddRule(LogLevel.Debug, LogLevel.Error, logfile);
                if (LogManager.Configuration == null)
                {
                    LogManager.Configuration = new LoggingConfiguration();
                }

                LogManager.Configuration = config;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        public static void ClearLog()
        {
            if (File.Exists(_fileName))
                File.WriteAllText(_fileName, string.Empty);
        }

        public static string GetLogString()
        {
            if (File.Exists(_fileName)) return File.ReadAllText(_fileName);
            return String.Empty;
        }

        private static string _fileName = String.Empty;

        public static void Debug(string text, string args)
        {
            // args is passed as the single format argument; for example, Debug("Loaded {0}",
            // "menu") logs "Loaded menu".
            _logger.Debug(text, args);
        }

        public static void Debug(string text)
        {
            _logger.Debug(text);
        }

        public static void Error(string text, Exception ex)
        {

            try
            {
                _logger.Error(ex, text);

                // If reporting to Crashes throws, the original text is logged a second time
                // together with that new exception.
                Crashes.TrackError(ex);

            }
            catch (Exception e)
            {
                _logger.Error(e, text);
            }
        }

        public static void Error(string text, string messageError)
        {
            // No exception object here; the two strings are joined with one space into a single
            // error line.
            _logger.Error(text + " " + messageError);
        }

        public static void Info(string text, string args)
        {
            _logger.Info(text, args);
        }
    }
}
