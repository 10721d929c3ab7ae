/*
 * Extends Dictionary so it can be written to and read from XML as a flat run of Item elements.
 * Each Item holds a Key element and a Value element, whose content comes from an XmlSerializer
 * built for TKey or TValue. XmlSerializer calls WriteXml and ReadXml itself, and Serialize and
 * Deserialize wrap that to round-trip the whole dictionary through a string. Equality compares
 * contents pair by pair.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Spark.Utils.Collections
{
	/// <summary>
	/// Generic custom serializable dictionary.
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	/// <remarks>
	/// C#3, Generic, XML, Serialization, Dictionary, Keys, key, key/value
	/// </remarks>
	[Serializable]
	[XmlRoot]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable, IEquatable<SerializableDictionary<TKey, TValue>>, System.Collections.IEnumerable
	{
		#region Constructors

		public SerializableDictionary()
		{
		}

		public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
			: base(dictionary)
		{
		}

		public SerializableDictionary(IEqualityComparer<TKey> comparer)
			: base(comparer)
		{
		}

		public SerializableDictionary(int capacity)
			: base(capacity)
		{
		}

		public SerializableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
			: base(dictionary, comparer)
		{
		}

		public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer)
			: base(capacity, comparer)
		{
		}

		/// <summary>
		/// Runtime deserialization of a Dictionary subclass calls this constructor; without it that
		/// path throws.
		/// </summary>
		protected SerializableDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region ISerializable Members

		///<summary>
		///Returns null (Nothing in Visual Basic) in all cases.
		///</summary>
		///
		///<returns>
		///Always returns null (Nothing in Visual Basic).
		///</returns>
		public XmlSchema GetSchema() { return null; }

		///<summary>
		///Generates an object from its XML representation.
		///</summary>
		///
		///<param name="reader">
		///The <see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized.
		///</param>
		///<exception cref="T:System.Exception">If the key is found twice in the dictionary.  The original Microsoft implementation
		/// of the Dictionary allows the override of the previous value but this behaviour
		/// causes the dictionary to be out of sync when serializing.</exception>
		public void ReadXml(XmlReader reader)
		{
            XmlSerializer keySerializer   = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			// Read past the wrapper start tag first. A self-closing element has no content or end
			// tag, so the dictionary keeps its current entries and the reader is already on the
			// next node.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			// Each pass consumes one Item, so the Item, Key and Value names must match those
			// WriteXml writes; the loop stops at the wrapper's end tag.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement("Item");

				reader.ReadStartElement("Key");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("Value");
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				// When a key repeats, the Add below throws while the items read before it are
				// already in the dictionary.
				reader.ReadEndElement();

				//This is the information missing on the initial Microsoft implementation
				this.Add(key, value);

				// Closes Item; MoveToContent skips whitespace so the loop test sees either the
				// next Item or the wrapper's end tag.
				reader.ReadEndElement();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		///<summary>
		///Converts an object into its XML representation.
		///</summary>
		///
		///<param name="writer">
		///The <see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.
		///</param>
		public void WriteXml(XmlWriter writer)
		{
			// No wrapper is written here because XmlSerializer writes the root element around this
			// call. An empty dictionary gives a root without Item children, which ReadXml reads
			// back as empty whether or not the tag is self-closing.
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			foreach (TKey key in this.Keys)
			{
				writer.WriteStartElement("Item");

				writer.WriteStartElement("Key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();

				writer.WriteStartElement("Value");
				TValue value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}

		#endregion

		#region Serializable Custom Methods

		/// <summary>
		/// Serializes this instance.
		/// </summary>
		/// <returns>serlized string</returns>
		/// <summary>
		/// Serialize this instance.
		/// </summary>
		/// <returns>The serialize.</returns>
		public virtual String Serialize()
		{
			// Stays null, so any exception while serializing makes this method return null rather
			// than throw.
			String retValue = null;
			try
			{
				TextWriter sWriter = new StringWriter();
				XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding
				// the xsi and xsd declarations to the root.
				nameSpace.Add("", "");		
				XmlSerializer xmlSer = new XmlSerializer(this.GetType());
				xmlSer.Serialize(sWriter, this, nameSpace);

				String XmlString = sWriter.ToString();
				// Drops the XML declaration and the line break after it, whatever newline the
				// runtime uses.
				if (XmlString != null && XmlString.IndexOf("?>") != -1)
				{
					XmlString = XmlString.Remove(0, XmlString.IndexOf("?>") + 2).TrimStart('\r', '\n');
				}
				return XmlString;
			}
			catch (Exception ex1)
			{
				return retValue;
			}

		}

		/// <summary>
		/// To Deserialize this instance from a given xml string
		/// </summary>
		/// <param name="XmlStream"></param>
		/// <returns></returns>
		public virtual void Deserialize(String XmlStream)
		{
			SerializableDictionary<TKey, TValue> DataSet = new SerializableDictionary<TKey, TValue>();
			Stream rStream = new MemoryStream(Encoding.UTF8.GetBytes(XmlStream));
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// DTD processing is prohibited and no resolver is set, so the input cannot load
			// external entities or documents.
			readerSettings.DtdProcessing = DtdProcessing.Prohibit;
			readerSettings.XmlResolver = null;

			// XmlSerializer creates a new instance of this runtime type and fills it through
			// ReadXml, so this reads the strings Serialize produces.
			XmlSerializer xmlSer = new XmlSerializer(this.GetType());
			DataSet = (SerializableDictionary<TKey, TValue>)xmlSer.Deserialize(XmlReader.Create(rStream, readerSettings));
			// Existing contents are replaced only after parsing succeeds, so malformed input
			// throws and leaves them unchanged; adding through this instance keeps its own key
			// comparer.
			this.Clear();
			foreach (TKey key in DataSet.Keys)
			{
				this.Add(key, DataSet[key]);
			}
		}

		#endregion

		#region Others

		public override bool Equals(object Other)
		{
			// Requires the same runtime type, so a derived dictionary never equals a base-typed
			// one with identical pairs.
			if (Other == null || this.GetType() != Other.GetType())
				return false;

			SerializableDictionary<TKey, TValue> AttributesList = Other as SerializableDictionary<TKey, TValue>;
			return this.Equals(AttributesList);
		}

		public bool Equals(SerializableDictionary<TKey, TValue> other)
		{
			if (other == null)
				return false;
			// With equal counts, finding every key of this in other with an equal value means both
			// hold the same pairs. A key missing from other throws KeyNotFoundException, which
			// becomes false.
			if (this.Count == other.Count)
			{
				try
				{
					foreach (KeyValuePair<TKey, TValue> pair in this)
					{
						if (!EqualityComparer<TValue>.Default.Equals(pair.Value, other[pair.Key]))
							return false;
					}
				}
				catch (KeyNotFoundException)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public static bool operator ==(SerializableDictionary<TKey, TValue> a, SerializableDictionary<TKey, TValue> b)
		{
			//If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(a, b))
				return true;

			//If one is null, but not both, return false.
			if (((object)a == null) || ((object)b == null))
				return false;

			return a.Equals(b);
		}

		public static bool operator !=(SerializableDictionary<TKey, TValue> a, SerializableDictionary<TKey, TValue> b)
		{
			return !(a == b);
		}

		public override int GetHashCode()
		{
			return this.Count;
		}

		#endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Adds a KeyValuePair directly; a repeated key throws just as the two-argument Add does.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            base.Add(item.Key, item.Value);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
