/*
 * Holds a source database's id, instance name and whether that name is the default, plus any other
 * stored settings by name.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class SourceDatabaseSettings
    {
        private readonly string _databaseId;
        private readonly string _instanceName;
        private readonly bool? _isDefaultInstanceName;

        public string DatabaseId => _databaseId;

        public string InstanceName => _instanceName;

        /// <summary>
        /// Null is kept apart from false, so it can mean the value was not stored.
        /// </summary>
        public bool? IsDefaultInstanceName => _isDefaultInstanceName;

        /// <summary>
        /// The other source settings by name, as stored.
        /// </summary>
        public IReadOnlyDictionary<string, string> Values { get; set; }

        /// <summary>
        /// Values is not set here and stays null until a caller assigns it.
        /// </summary>
        public SourceDatabaseSettings(
            string databaseId,
            string instanceName,
            bool? isDefaultInstanceName)
        {
            _databaseId = databaseId;
            _instanceName = instanceName;
            _isDefaultInstanceName = isDefaultInstanceName;
        }
    }
}
