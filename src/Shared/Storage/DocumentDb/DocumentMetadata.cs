using System;

namespace Shared.Storage.DocumentDb
{
    /// <summary>
    /// What the store keeps about a document besides its body.
    /// </summary>
    public class DocumentMetadata
    {
        public DocumentMetadata(int documentId, string timestamp, DateTime modificationTimeUtc)
        {
            DocumentId = documentId;
            Timestamp = timestamp;
            ModificationTimeUtc = modificationTimeUtc;
        }

        public int DocumentId { get; }
        public string Timestamp { get; }
        public DateTime ModificationTimeUtc { get; }
    }
}
