using System.IO;

namespace FileLogger
{
    /// <summary>
    /// Keeps the log in a "Migrator" folder under the user's temp folder, which is writable even
    /// when the program itself is installed read-only.
    /// </summary>
    public class FileSystemLogDirectoryProvider : ILogDirectoryProvider
    {
        public string GetLogDirectory()
        {
            return Path.Combine(Path.GetTempPath(), "Migrator", "Logs");
        }
    }
}
