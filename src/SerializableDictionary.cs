/*
 * Extends a generic dictionary so XmlSerializer can read and write it as a sequence of item
 * elements, each holding a key element and a value element whose contents come from per-type
 * XmlSerializers. WriteXml emits only the items and relies on the caller to write the enclosing
 * element, while ReadXml consumes that enclosing element itself, including its end tag.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// SerializableDictionary whith available serialization.
/// </summary>
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    public System.Xml.Schema.XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // An empty element such as <dictionary/> has no end tag, so after stepping past it the
        // method returns with nothing added.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Dictionary.Add throws on a key already present, so duplicate keys in the XML make
            // the read fail.
            this.Add(key, value);

            reader.ReadEndElement();
            // Skips whitespace between items so the loop test sees either the next item or the
            // closing tag.
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Each entry becomes item, key and value elements, which is the exact shape ReadXml
        // expects back.
        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
