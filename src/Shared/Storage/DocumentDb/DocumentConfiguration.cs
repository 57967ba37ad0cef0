using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Shared.Storage.DocumentDb
{
    public static class DocumentConfiguration
    {
        public static DocumentConfiguration<T> Create<T>()
        {
            return new DocumentConfiguration<T>();
        }
    }

    /// <summary>
    /// How documents of one type are stored: collection name (the type name unless set), the
    /// property holding the document id, the key, the timestamp property and a transform applied
    /// to every document the store hands back. Indexes are accepted but not kept.
    /// </summary>
    public class DocumentConfiguration<T>
    {
        internal string CollectionName { get; private set; } = typeof(T).Name;
        internal PropertyInfo IdProperty { get; private set; }
        internal Func<T, string> KeyGetter { get; private set; }
        internal PropertyInfo TimestampProperty { get; private set; }
        internal Func<DocumentMetadata, object> ModificationTime { get; private set; }
        internal Func<T, DocumentMetadata, T> ForRead { get; private set; }

        public DocumentConfiguration<T> Name(string name)
        {
            CollectionName = name;
            return this;
        }

        public DocumentConfiguration<T> WithIdProperty(Expression<Func<T, int>> property)
        {
            IdProperty = GetProperty(property);
            return this;
        }

        /// <summary>
        /// The unique number of a document is its id.
        /// </summary>
        public DocumentConfiguration<T> AddUniqueIndex(Expression<Func<T, int>> property)
        {
            return WithIdProperty(property);
        }

        public DocumentConfiguration<T> AddSearchIndex(Expression<Func<T, string>> property, Func<string, string> normalize)
        {
            return this;
        }

        public DocumentConfiguration<T> AddSortIndex<TProperty>(Expression<Func<T, TProperty>> property, bool ascending = true)
        {
            return this;
        }

        /// <summary>
        /// The document's key is the property value passed through key.
        /// </summary>
        public DocumentConfiguration<T> WithPropertyUnique(Expression<Func<T, string>> property, Func<string, string> key, Func<string, string> uniquify)
        {
            var getter = property.Compile();
            KeyGetter = document => key(getter(document));
            return this;
        }

        public DocumentConfiguration<T> WithTimestampProperty(Expression<Func<T, string>> property)
        {
            TimestampProperty = GetProperty(property);
            return this;
        }

        public DocumentConfiguration<T> OverrideModificationTimeWith(Func<DocumentMetadata, object> modificationTime)
        {
            ModificationTime = modificationTime;
            return this;
        }

        public DocumentConfiguration<T> DataTransformer(Func<T, DocumentMetadata, T> forRead)
        {
            ForRead = forRead;
            return this;
        }

        /// <summary>
        /// Writes the id and timestamp into the document where those properties have setters.
        /// </summary>
        internal T Apply(T document, DocumentMetadata metadata)
        {
            if (IdProperty?.CanWrite == true)
                IdProperty.SetValue(document, metadata.DocumentId);
            if (TimestampProperty?.CanWrite == true)
                TimestampProperty.SetValue(document, metadata.Timestamp);
            return ForRead == null ? document : ForRead(document, metadata);
        }

        private static PropertyInfo GetProperty<TProperty>(Expression<Func<T, TProperty>> property)
        {
            return (PropertyInfo)((MemberExpression)property.Body).Member;
        }
    }
}
