using System.IO;
using System.Xml.Serialization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins
{
    /// <summary>
    /// Reads a timeline's text data, an XML document whose root element is named after the type.
    /// Blank text data gives an empty instance.
    /// </summary>
    public class TextDataSerializer<T> where T : new()
    {
        public T Deserialize(string textData)
        {
            if (string.IsNullOrWhiteSpace(textData))
                return new T();
            using (var reader = new StringReader(textData))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
