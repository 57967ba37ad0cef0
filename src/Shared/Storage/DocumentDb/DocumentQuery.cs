namespace Shared.Storage.DocumentDb
{
    /// <summary>
    /// Selects the documents of a collection, all of them or those with the given keys.
    /// </summary>
    public class DocumentQuery
    {
        private DocumentQuery(string[] keys)
        {
            Keys = keys;
        }

        public static DocumentQuery All => new DocumentQuery(null);

        /// <summary>
        /// Null for all documents.
        /// </summary>
        public string[] Keys { get; }

        public DocumentQuery WithKeys(params string[] keys)
        {
            return new DocumentQuery(keys);
        }
    }
}
