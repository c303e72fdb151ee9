/*
 * Writes log messages as HTML paragraphs into a per-day file under the app's persistent data
 * folder. The file is chosen once, in the constructor, from the local date. Every Log, LogWarning,
 * LogError, LogFormat and LogException overload ends in HandleLog. HandleLog applies the type
 * filter and only queues a formatted line, and Update writes the queued lines to the file one per
 * call. UploadLogger sends the previous day's file from a background task, then deletes it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Protocol.HTTP;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Logics.Auxiliary {
    public class DailyLogger : ILogger, ILogHandler {
        public bool UpLoadLogger;

        public string UpLoadUrl;

        private readonly StreamWriter _file;

        /// <summary>
        /// Formatted lines waiting for Update. HandleLog only adds to this concurrent queue, so the
        /// StreamWriter is used only by Update and Close.
        /// </summary>
        private readonly ConcurrentQueue<string> _logs;
        public ILogHandler logHandler { get; set; }

        public bool logEnabled { get; set; }

        public LogType filterLogType { get; set; }

        public DailyLogger() {
            _logs = new ConcurrentQueue<string>();
            _file = GetLogFile();
            logEnabled = true;
            filterLogType = LogType.Log;
      
            // AutoFlush pushes each written line to disk at once. A plain newline gives the same
            // line ending on every platform.
            _file.AutoFlush = true;
            _file.NewLine = "\n";
        }

        /// <summary>
        /// Opens today's file in append mode, creating the log folder first, so a restart on the
        /// same day adds to the same file. The name uses unpadded numbers, so month 3 is written as
        /// 3, not 03, just as GetPreviousDayLoggerName builds it.
        /// </summary>
        private static StreamWriter GetLogFile() {
            var dir = Application.persistentDataPath + "/log/";
            if (!Directory.Exists(dir)) {
                Directory.CreateDirectory(dir);
            }

            var now = DateTime.Now;
            return new StreamWriter($"{dir}{now.Year}-{now.Month}-{now.Day}.html", true);
        }

        /// <summary>
        /// Builds the name GetLogFile would have used one day earlier. An empty string means the
        /// log folder does not exist, which UploadLogger treats as nothing to send.
        /// </summary>
        private static string GetPreviousDayLoggerName(string persistentDataPath) {
            var dir = persistentDataPath + "/log/";
            if (!Directory.Exists(dir)) {
                return string.Empty;
            }
            var now = DateTime.Now.AddDays(-1);
            return $"{dir}{now.Year}-{now.Month}-{now.Day}.html";
        }

        private static string LogType2ColorName(LogType type) {
            switch (type) {
                case LogType.Log: return "Black";
                case LogType.Warning: return "Tomato";
                case LogType.Assert: return "MediumVioletRed";
                case LogType.Error:return "Crimson";
                case LogType.Exception: return "RED";
                default: return "White";
            }
        }

        public void Close() => _file.Close();

        public void UploadLogger() {
            if (!UpLoadLogger) {
                return;
            }

            // The path is read before the task starts, so the background work uses only the
            // captured string. A missing or empty file is skipped. The file is deleted only once
            // URL.UploadLogger returns without throwing.
            var path = Application.persistentDataPath;
            Task.Factory.StartNew(()=> {
                var filePath = GetPreviousDayLoggerName(path);
                if (filePath == string.Empty) {
                    return;
                }
                var file = new FileInfo(filePath);
                if (!file.Exists) {
                    return;
                }
                if (file.Length <= 0) {
                    return;
                }
                URL.UploadLogger(UpLoadUrl, filePath);
                File.Delete(filePath);
            });
        }


        public void HandleLog(string logString, string stackTrace, LogType type) {
            if (!IsLogTypeAllowed(type)) {
                return;
            }

            // The time has hours and minutes only, joined by a hyphen, as in 14-05. The stack
            // trace, or the context text a caller passes in its place, goes in a pre block under
            // the bold coloured message.
            var timeMsg = DateTime.Now.ToString("HH-mm");
            _logs.Enqueue($"<p>{timeMsg}:<b><font color=\"{LogType2ColorName(type)}\">{logString}</font></b><pre>{stackTrace}</pre></p>");
        }

        public void Update() {
            // At most one queued line is written per call, so a burst of N messages needs N calls
            // to reach the file.
            if (_logs.TryDequeue(out string log)) {
                _file.WriteLine(log);
            }
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args) {
            HandleLog(string.Format(format, args), context != null ? context.ToString() : "", logType);
        }

        public void LogException(Exception exception, Object context) {
            HandleLog(exception.ToString(), context != null ? context.ToString() : "", LogType.Exception);
        }

        /// <summary>
        /// Passes types by severity under the filter. Warning passes all but Log; Assert passes
        /// Error, Assert and Exception; Error passes Error and Exception; any other filter passes
        /// only Exception. For example, with filterLogType Warning a Log message returns false.
        /// </summary>
        public bool IsLogTypeAllowed(LogType logType) {
            if (logEnabled == false) {
                return false;
            }

            switch (filterLogType) {
                case LogType.Log:
                    return true;
                case LogType.Warning:
                    return logType != LogType.Log;
                case LogType.Assert:
                    return logType == LogType.Error || logType == LogType.Assert || logType == LogType.Exception;
                case LogType.Error:
                    return logType == LogType.Error || logType == LogType.Exception;
                default:
                    return logType == LogType.Exception;
            }
        }

        public void Log(LogType logType, object message) {
            HandleLog(message.ToString(), "", logType);
        }

        public void Log(LogType logType, object message, Object context)
            => HandleLog(message.ToString(), context.ToString(), logType);

        public void Log(LogType logType, string tag, object message)
            => HandleLog($"{tag}:{message}", "", logType);

        public void Log(LogType logType, string tag, object message, Object context)
            => HandleLog($"{tag}:{message}", context.ToString(), logType);

        public void Log(object message) => HandleLog(message.ToString(), "", LogType.Log);

        public void Log(string tag, object message) => HandleLog($"{tag}:{message}", "", LogType.Log);

        public void Log(string tag, object message, Object context)
            => HandleLog($"{tag}:{message}", context.ToString(), LogType.Log);

        public void LogWarning(string tag, object message) => HandleLog($"{tag}:{message}", "", LogType.Warning);

        public void LogWarning(string tag, object message, Object context)
            => HandleLog($"{tag}:{message}", context.ToString(), LogType.Warning);

        public void LogError(string tag, object message) => HandleLog($"{tag}:{message}", "", LogType.Error);

        public void LogError(string tag, object message, Object context)
 => HandleLog($"{tag}:{message}", context.ToString(), LogType.Error);

        public void LogFormat(LogType logType, string format, params object[] args) {
            HandleLog(string.Format(format, args), "", logType);
        }

        public void LogException(Exception exception) {
            HandleLog($"{exception}", "", LogType.Exception);
        }
    }
}
