/*
 * WriteXml writes only the item elements, because XmlSerializer writes the enclosing element
 * itself; ReadXml consumes that enclosing element too, start and end, and leaves the reader after
 * it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace UWPHelper
{
    /// <summary>
    /// A Dictionary that XmlSerializer can write and read: one item element per entry, holding a
    /// key and a value element, each written with an XmlSerializer of its own type.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // Read before ReadStartElement moves the reader on: an empty element such as <x/> has
            // no end element, so the early return skips the final ReadEndElement.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }
            // MoveToContent skips whitespace, and the loop ends at the enclosing end element.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Indexer assignment, so a repeated key keeps its last value instead of throwing.
                this[key] = value;
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (var item in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                // Each serializer wraps its value in its own root element; for example, an Int64
                // key 3 is written as <key><long>3</long></key>.
                keySerializer.Serialize(writer, item.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, item.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
