namespace Shared.Storage.Databases
{
    /// <summary>
    /// Values of one row, in the order of the table's columns.
    /// </summary>
    public class DbRow
    {
        private DbRow(object[] values)
        {
            Values = values;
        }

        public object[] Values { get; }

        public static DbRow Create(params object[] values)
        {
            return new DbRow(values);
        }
    }
}
