namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    /// <summary>
    /// A stored time as written in the source (with its zone), and its index among rows with the
    /// same time.
    /// </summary>
    public class DateTimeKeyValue
    {
        public string ZonedDateTime { get; set; }

        public int Index { get; set; }
    }
}
