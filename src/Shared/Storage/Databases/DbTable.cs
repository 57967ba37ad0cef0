namespace Shared.Storage.Databases
{
    /// <summary>
    /// A table name and its column names, in row order.
    /// </summary>
    public class DbTable
    {
        public DbTable(string name, params string[] columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; }
        public string[] Columns { get; }
    }
}
