using Oblatix.ManicTime.Shared;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParserResult
    {
        public CommandLineParserResult(string command, DynamicSettings settings)
        {
            Command = command;
            Settings = settings;
        }

        /// <summary>
        /// The first argument; null when there are no arguments.
        /// </summary>
        public string Command { get; }

        /// <summary>
        /// The settings given by the "/key value" pairs after the command.
        /// </summary>
        public DynamicSettings Settings { get; }
    }
}
