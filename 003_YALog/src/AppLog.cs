/*
 * Writes timestamped, level-tagged lines to one text file per day, all through a single shared
 * instance. SetLogSettings should run first: it sets the folder, file prefix and level, and works
 * out the three flags that the trace, info and warning wrappers check before writing. Error and
 * operation entries skip that check. Every entry ends in OutputLog(message, logType), which takes
 * a static writer lock, opens the day's file, writes one line and closes it again. The caller-info
 * overloads first put the source file name, member and line number in front of the message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
namespace YALog
{
    public class AppLog
    {
        private const string DEFAULT_LOG_FOLDER_NAME = "AppLog";

        private const string LOG_FILE_EXTENSION = ".txt";

        public bool IsTraceLogEnabled { get; private set; } = true;

        public bool IsInfoLogEnabled { get; private set; } = true;

        public bool IsWarningLogEnabled { get; private set; } = true;

        private AppLog()
        {
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each building one.
        /// </summary>
        public static AppLog Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new AppLog();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A null settings object throws at the first read and is caught, so only the default
        /// folder is applied and the level stays as it was.
        /// </summary>
        public void SetLogSettings(LogSettings settings)
        {
            try
            {
                LogLevel = settings.LogLevel;
                LogFolder = settings.LogPath;
                LogFileNamePrefix = settings.LogFilePrefix;
            }
            catch
            {
            }
            finally
            {
                // Runs even after a failed copy, so an empty LogPath resolves to an AppLog folder
                // under the current directory.
                if (string.IsNullOrEmpty(LogFolder))
                {
                    LogFolder = Path.Combine(Directory.GetCurrentDirectory(), DEFAULT_LOG_FOLDER_NAME);
                }
            }
            try
            {
                // Each level turns off everything below it: "Error" disables warning, info and
                // trace, and "Info" disables only trace. Any other text, including empty or
                // "Trace", leaves all three flags on.
                IsWarningLogEnabled = !(LogLevel == "Error");
                IsInfoLogEnabled = !(LogLevel == "Error" || LogLevel == "Warning");
                IsTraceLogEnabled = !(LogLevel == "Error" || LogLevel == "Warning" || LogLevel == "Info");
                if (!Directory.Exists(LogFolder))
                {
                    Directory.CreateDirectory(LogFolder);
                }
            }
            catch
            {
            }
        }

        public List<string> GetLogFilePathList()
        {
            List<string> list = null;
            try
            {
                // The eight single-character wildcards match the yyyyMMdd date that OutputLog puts
                // in each day's file name. If the folder is empty or missing, the exception is
                // swallowed and an empty list is returned.
                list = Directory.EnumerateFiles(LogFolder, LogFileNamePrefix + "????????.txt", SearchOption.TopDirectoryOnly).Distinct().ToList();
            }
            catch
            {
            }
            if (list == null)
            {
                list = new List<string>();
            }
            return list;
        }

        /// <summary>
        /// Writes the four WMI memory figures and the process working set as Trace entries even
        /// when trace logging is off. Exceptions from the WMI query reach the caller.
        /// </summary>
        public void OutputResourceLog()
        {
            using (ManagementClass managementClass = new ManagementClass("Win32_OperatingSystem"))
            {
                using (ManagementObjectCollection instances = managementClass.GetInstances())
                {
                    foreach (ManagementObject item in instances)
                    {
                        OutputLog(string.Format("" + '\u5408' + '\u8a08' + '\u7269' + '\u7406' + '\u30e1' + '\u30e2' + '\u30ea' + ":{0}KB", item["TotalVisibleMemorySize"]), "Trace");
                        OutputLog(string.Format("" + '\u5229' + '\u7528' + '\u53ef' + '\u80fd' + '\u7269' + '\u7406' + '\u30e1' + '\u30e2' + '\u30ea' + ":{0}KB", item["FreePhysicalMemory"]), "Trace");
                        OutputLog(string.Format("" + '\u5408' + '\u8a08' + '\u4eee' + '\u60f3' + '\u30e1' + '\u30e2' + '\u30ea' + ":{0}KB", item["TotalVirtualMemorySize"]), "Trace");
                        OutputLog(string.Format("" + '\u5229' + '\u7528' + '\u53ef' + '\u80fd' + '\u4eee' + '\u60f3' + '\u30e1' + '\u30e2' + '\u30ea' + ":{0}KB", item["FreeVirtualMemory"]), "Trace");
                        item.Dispose();
                    }
                }
            }
            // WorkingSet is in bytes, so 52,428,800 bytes is logged as 51,200 KB.
            long workingSet = Environment.WorkingSet;
            OutputLog(string.Format("使用メモリー：{0}KB", workingSet / 1024), "Trace");
        }

        public void OutputLog(string message, int line, string name, string path, string logType)
        {
            string outputMessage = GetOutputMessage(message, line, name, path);
            OutputLog(outputMessage, logType);
        }

        /// <summary>
        /// Errors while opening or writing the file are ignored, so a failed write drops that entry
        /// without telling the caller.
        /// </summary>
        public void OutputLog(string message, string logType)
        {
            try
            {
                // The lock is static and its timeout is infinite (-1), so concurrent writers from
                // any thread queue up one at a time on the shared daily file.
                rwLock.AcquireWriterLock(-1);
                // One file per calendar day: prefix, then yyyyMMdd, then the extension. With
                // LogFolder still empty, Path.Combine leaves a bare file name relative to the
                // current directory.
                string text = LogFileNamePrefix + DateTime.Now.ToString("yyyyMMdd") + LOG_FILE_EXTENSION;
                string path = Path.Combine(LogFolder, text);
                int managedThreadId = Thread.CurrentThread.ManagedThreadId;
                // Appends when the day's file already exists; otherwise the writer creates it.
                bool flag = File.Exists(path) ? true : false;
                using (StreamWriter streamWriter = new StreamWriter(path, flag, Encoding.GetEncoding("S" + 'h' + 'i' + 'f' + 't' + '-' + 'J' + 'I' + 'S')))
                {
                    // The thread id is zero-padded to four digits, so thread 7 prints as 0007.
                    string value = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " [" + logType + "] Thread:" + managedThreadId.ToString("D4") + " " + message;
                    streamWriter.WriteLine(value);
                    streamWriter.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                rwLock.ReleaseWriterLock();
            }
        }

        public void DebugWriteLine(string message)
        {
            try
            {
                string.Concat(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), " ", message);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns only the last path segment, or empty for a null or empty path.
        /// </summary>
        private string GetFileName(string path)
        {
            string text = string.Empty;
            if (!string.IsNullOrEmpty(path))
            {
                text = Path.GetFileName(path);
            }
            return text;
        }

        /// <summary>
        /// Puts the source file name, member name and line number, each in delimiters and separated
        /// by spaces, in front of the message.
        /// </summary>
        private string GetOutputMessage(string message, int line, string name, string path)
        {
            return "" + '\u005b' + GetFileName(path) + '\u005d' + '\u0020' + '\u005b' + name + '\u005d' + '\u0020' + '\u005b' + line + '\u005d' + '\u0020' + message;
        }

        public void OutputLogTrace(string message)
        {
            if (IsTraceLogEnabled)
            {
                OutputLog(message, "Trace");
            }
        }

        /// <summary>
        /// The compiler fills line, name and path at the call site, so callers pass only the
        /// optional message, which is appended after a separator when non-empty.
        /// </summary>
        public void Start(string message = "", [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            if (IsTraceLogEnabled)
            {
                string text = "" + 's' + 't' + 'a' + 'r' + 't';
                if (!string.IsNullOrEmpty(message))
                {
                    text += "" + '\u0020' + '-' + '\u0020' + message;
                }
                Trace(text, line, name, path);
            }
        }

        public void End(string message = "", [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            if (IsTraceLogEnabled)
            {
                string text = "" + 'e' + 'n' + 'd';
                if (!string.IsNullOrEmpty(message))
                {
                    text += "" + '\u0020' + '-' + '\u0020' + message;
                }
                Trace(text, line, name, path);
            }
        }

        public void Trace(string message, [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            if (IsTraceLogEnabled)
            {
                OutputLog(message, line, name, path, "Trace");
            }
        }

        public void OutputLogInformation(string message)
        {
            if (IsInfoLogEnabled)
            {
                // The short tags "Info " and "Warn " are padded to five characters, the same
                // length as "Trace", "Error" and "Opera". The caller-info overloads use the
                // unpadded forms.
                OutputLog(message, "Info ");
            }
        }

        public void Info(string message, [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            if (IsInfoLogEnabled)
            {
                OutputLog(message, line, name, path, "Info");
            }
        }

        public void OutputLogWarning(string message)
        {
            if (IsWarningLogEnabled)
            {
                OutputLog(message, "Warn ");
            }
        }

        public void Warn(string message, [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            if (IsWarningLogEnabled)
            {
                OutputLog(message, line, name, path, "Warn");
            }
        }

        public void OutputLogError(string message)
        {
            OutputLog(message, "Error");
        }

        public void Error(string message, [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            OutputLog(message, line, name, path, "Error");
        }

        /// <summary>
        /// ex.ToString() adds the exception's type, message and stack trace on the lines after the
        /// given message.
        /// </summary>
        public void Error(Exception ex, string message = "", [CallerLineNumber] int line = 0, [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            OutputLog(message + Environment.NewLine + ex.ToString(), line, name, path, "Error");
        }

        public void OutputLogOperation(string message)
        {
            OutputLog(message, "Opera");
        }

        /// <summary>
        /// Serializes the object as XML using its runtime type into its own file in LogFolder,
        /// replacing any earlier file of that name. A null param fails at GetType and is swallowed.
        /// </summary>
        public void OutputObjectLog<T>(T param, string fileName)
        {
            if (!IsTraceLogEnabled)
            {
                return;
            }
            try
            {
                using (StreamWriter textWriter = new StreamWriter(Path.Combine(LogFolder, fileName)))
                {
                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(param.GetType());
                    xmlSerializer.Serialize(textWriter, param);
                    textWriter.Close();
                }
            }
            catch
            {
            }
        }

        private static object syncRoot = new object();

        /// <summary>
        /// Static, so every write made through the singleton is serialized.
        /// </summary>
        private static ReaderWriterLock rwLock = new ReaderWriterLock();

        /// <summary>
        /// Volatile, so a thread that skips the lock in Instance never sees a partly built object.
        /// </summary>
        private static volatile AppLog instance;

        /// <summary>
        /// Empty until SetLogSettings runs, which makes writes land in the current directory.
        /// </summary>
        private string LogFolder = string.Empty;

        private string LogFileNamePrefix = "" + 'A' + 'p' + 'p' + 'L' + 'o' + 'g' + '_';

        /// <summary>
        /// Empty leaves all levels enabled.
        /// </summary>
        private string LogLevel = string.Empty;

        private class YALogLevel
        {
            public const string TRACE = "Trace";

            public const string INFO = "Info";

            public const string WARNING = "Warning";

            public const string ERROR = "Error";
        }
    }
}
