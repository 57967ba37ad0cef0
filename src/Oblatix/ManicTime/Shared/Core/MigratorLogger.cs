/*
 * One static file logger, obtained for this class's assembly and shared by every caller.
 */
namespace Oblatix.ManicTime.Shared.Core
{
    public static class MigratorLogger
    {
        public static FileLogger.Logger Logger { get; } = FileLogger.Logger.ForAssembly(typeof(MigratorLogger));
    }
}
