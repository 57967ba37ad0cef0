namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public static class MessageFormatter
    {
        /// <summary>
        /// Places the two values into the format, the first at {0} and the second at {1}.
        /// </summary>
        public static string Format(object first, string format, object second)
        {
            return string.Format(format, first, second);
        }
    }
}
