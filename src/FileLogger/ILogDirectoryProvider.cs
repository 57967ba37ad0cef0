/*
 * Supplies the directory where the log file is written.
 */
namespace FileLogger
{
    public interface ILogDirectoryProvider
    {
        string GetLogDirectory();
    }
}
