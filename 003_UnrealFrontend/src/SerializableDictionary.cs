/*
 * Lets XmlSerializer write and read a Dictionary. WriteXml writes one item element per entry,
 * holding a key element and a value element, and each is filled by an XmlSerializer made for that
 * type. ReadXml walks the same shape back inside the wrapper element that the caller's serializer
 * opens.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace UnrealControls
{
	/// <summary>
	/// A dictionary that XmlSerializer can write and read: each entry is an item element holding a key and a value element.
	/// </summary>
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		public XmlSchema GetSchema()
		{
			// No schema is given: the serializers in ReadXml and WriteXml decide the XML's shape.
			return null;
		}

		public void ReadXml(XmlReader Reader)
		{
			XmlSerializer KeySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer ValueSerializer = new XmlSerializer(typeof(TValue));

			// This has to be read before ReadStartElement moves past the wrapper: an empty wrapper
			// element has no end element to read later.
			bool bIsEmpty = Reader.IsEmptyElement;
			Reader.ReadStartElement();
			if (bIsEmpty)
			{
				return;
			}
			// MoveToContent skips whitespace, so the loop ends at the wrapper's end tag, and each
			// pass consumes exactly one item.
			while (Reader.MoveToContent() != XmlNodeType.EndElement)
			{
				Reader.ReadStartElement("item");
				Reader.ReadStartElement("key");
				TKey Key = (TKey)KeySerializer.Deserialize(Reader);
				Reader.ReadEndElement();
				Reader.ReadStartElement("value");
				// The indexer is used rather than Add, so a repeated key keeps its last value
				// instead of throwing.
				this[Key] = (TValue)ValueSerializer.Deserialize(Reader);
				Reader.ReadEndElement();
				Reader.ReadEndElement();
			}
			Reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter Writer)
		{
			XmlSerializer KeySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer ValueSerializer = new XmlSerializer(typeof(TValue));

			foreach (KeyValuePair<TKey, TValue> Entry in this)
			{
				Writer.WriteStartElement("item");
				Writer.WriteStartElement("key");
				KeySerializer.Serialize(Writer, Entry.Key);
				Writer.WriteEndElement();
				Writer.WriteStartElement("value");
				ValueSerializer.Serialize(Writer, Entry.Value);
				Writer.WriteEndElement();
				Writer.WriteEndElement();
			}
		}
	}
}
