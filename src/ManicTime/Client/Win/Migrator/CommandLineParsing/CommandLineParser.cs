using System;
using ManicTime.Client.Win.Migrator.Commands;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    /// <summary>
    /// Reads "command /source dir /target dir /database file /password pw /datadir dir". Keys
    /// ignore case; pairs with an unknown key or without a value are skipped. The source and
    /// target folders default to the current folder, the data folder to the target folder.
    /// </summary>
    public static class CommandLineParser
    {
        public static CommandLineParserResult Parse(string[] args)
        {
            var currentDirectory = Environment.CurrentDirectory;
            var settings = DynamicSettings.Empty
                .With(GlobalAppSettingNames.SourceDataFolder, currentDirectory)
                .With(GlobalAppSettingNames.TargetDataFolder, currentDirectory);
            string dataDir = null;
            Func<string, bool> isValue = v => v.Length > 0;

            for (var i = 1; i < args.Length; i += 2)
            {
                var arg = args[i];
                var value = i + 1 < args.Length ? args[i + 1] : null;
                _ = CommandArgumentHelper.TryParse(arg, value, "/source", isValue, v => settings = settings.With(GlobalAppSettingNames.SourceDataFolder, v))
                    || CommandArgumentHelper.TryParse(arg, value, "/target", isValue, v => settings = settings.With(GlobalAppSettingNames.TargetDataFolder, v))
                    || CommandArgumentHelper.TryParse(arg, value, "/database", isValue, v => settings = settings.With(GlobalAppSettingNames.ServerDataFolderPath, v))
                    || CommandArgumentHelper.TryParse(arg, value, "/password", isValue, v => settings = settings.With(GlobalAppSettingNames.ServerDataPassword, v))
                    || CommandArgumentHelper.TryParse(arg, value, "/datadir", isValue, v => dataDir = v);
            }

            settings = settings.With(GlobalAppSettingNames.DataDir, dataDir ?? (string)settings.Values[GlobalAppSettingNames.TargetDataFolder]);
            return new CommandLineParserResult(args.Length > 0 ? args[0] : null, settings);
        }
    }
}
