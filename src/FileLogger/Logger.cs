/*
 * Formats log entries and appends them to one shared file in the provider's directory; the static
 * shortcuts and the named instances all end up in Write. The timing methods only hand back a
 * disposable built from a name and optional state.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Oblatix.ManicTime.Shared;

namespace FileLogger
{
    /// <summary>
    /// Appends one line per entry to Migrator.log in the log directory. The static members log
    /// under the name "Migrator"; ForAssembly and ForCurrentType give a logger with its own name.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Static, so one lock guards the file for every Logger instance.
        /// </summary>
        private static readonly object lockObject = new object();
        private static readonly Logger defaultLogger = new Logger("Migrator");

        private static readonly ILogDirectoryProvider logDirectoryProvider = new FileSystemLogDirectoryProvider();

        private readonly string name;

        private Logger(string name)
        {
            this.name = name;
        }

        public static Logger ForAssembly(Type type)
        {
            return new Logger(type.Assembly.GetName().Name);
        }

        public static Logger ForCurrentType()
        {
            // Frame 1 is the method that called ForCurrentType; if its method or declaring type
            // can't be resolved, the name is null and prints as empty brackets.
            return new Logger(new StackFrame(1).GetMethod()?.DeclaringType?.FullName);
        }

        public static void Info(string message)
        {
            defaultLogger.Write("INFO", message);
        }

        public static void Warning(string message)
        {
            defaultLogger.Write("WARN", message);
        }

        public static IDisposable Performance(string name)
        {
            return new TimingScope(name, null);
        }

        public static IDisposable TrackMethod([CallerMemberName] string methodName = null)
        {
            return new TimingScope(methodName, null);
        }

        public static IDisposable BeginScope(string name, object state)
        {
            return new TimingScope(name, state);
        }

        public void Debug(string format, params object[] args)
        {
            Write("DEBUG", string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public void Info(string format, params object[] args)
        {
            Write("INFO", string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public void Exception(Exception exception)
        {
            Write("ERROR", exception.ToString());
        }

        internal void Write(string level, string message)
        {
            // Built outside the lock; the timestamp is local time to the millisecond, and a null
            // name or message formats as empty text.
            var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}{4}",
                DateTime.Now, level, name, message, Environment.NewLine);
            lock (lockObject)
            {
                var directory = logDirectoryProvider.GetLogDirectory();
                // Runs on every write, inside the lock, so a deleted log folder is recreated
                // before the append.
                Directory.CreateDirectory(directory);
                File.AppendAllText(Path.Combine(directory, "Migrator.log"), line);
            }
        }
    }
}
