/*
 * Converts objects to XML text and back with XmlSerializer, using the extra known types given at
 * construction unless a call passes its own. Serialize writes indented UTF-8 into a memory stream
 * and decodes the bytes back into a string. All the public deserialize overloads go through one
 * private static method. XmlSerializer reports failures as InvalidOperationException: the
 * serialize and deserialize paths turn it into null, and CheckXmlForErrors turns it into a
 * message.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Lanrilin.Common.IoC;

namespace Lanrilin.Common.XML
{
    /// <summary>
    /// ISerializer over XmlSerializer. The same object always gives the same text, so callers
    /// can compare it with a file to find unsaved changes.
    /// </summary>
    public class BasicSerializer : ISerializer
    {
        private readonly Type[] _extraTypes;

        public BasicSerializer() : this(new Type[0]) { }

        public BasicSerializer(Type[] extraTypes)
        {
            // A null array is replaced with an empty one, so every XmlSerializer built below gets
            // a non-null list of extra types.
            _extraTypes = extraTypes ?? new Type[0];
        }

        public string Serialize(object data)
        {
            return Serialize(data, _extraTypes);
        }

        public string Serialize(object data, Type[] types)
        {
            // Null data gives null text instead of failing on data.GetType() below.
            if (data == null) return null;
            try
            {
                // UTF8Encoding(false) writes no byte-order mark, so the string decoded below
                // starts with the XML declaration itself.
                var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
                using (var stream = new MemoryStream())
                {
                    // The writer is disposed before the stream is read, which flushes all of its
                    // buffered output into the stream.
                    using (var writer = XmlWriter.Create(stream, settings))
                    {
                        new XmlSerializer(data.GetType(), types).Serialize(writer, data);
                    }
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public T Deserialize<T>(string xmlString)
        {
            return Deserialize<T>(xmlString, _extraTypes);
        }

        public T Deserialize<T>(string xmlString, Type[] types)
        {
            object result = Deserialize(xmlString, typeof(T), types);
            // A failed parse comes back as null, and unboxing null into a value type would throw,
            // so null becomes default(T) (for example 0 for int).
            return result == null ? default(T) : (T)result;
        }

        public object Deserialize(string xmlString, Type type)
        {
            return Deserialize(xmlString, type, _extraTypes);
        }

        public string CheckXmlForErrors<T>(string xmlString)
        {
            try
            {
                using (var reader = new StringReader(xmlString))
                {
                    new XmlSerializer(typeof(T), _extraTypes).Deserialize(reader);
                }
                // The empty string stands for "no error"; callers compare against it.
                return string.Empty;
            }
            catch (InvalidOperationException e)
            {
                // The outer message names the failing position and the inner one, when present,
                // gives the cause, so both are joined.
                return e.InnerException == null ? e.Message : e.Message + " " + e.InnerException.Message;
            }
        }

        private static object Deserialize(string xmlString, Type type, Type[] types)
        {
            try
            {
                using (var reader = new StringReader(xmlString))
                {
                    return new XmlSerializer(type, types).Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
