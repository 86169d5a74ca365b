using System;

namespace Lanrilin.Common.IoC
{
    /// <summary>
    /// Interface used to serialize and deserialize objects.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Serialize an object.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <returns>XML of the serialized object - or NULL if the object could not be serialized.</returns>
        string Serialize(object data);

        /// <summary>
        /// Serialize an object - supplying additional type information that may be
        /// required if the object is more complex.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <param name="types">Additional type information for inner objects.</param>
        /// <returns>XML of the serialized object - or NULL if the object could not be serialized.</returns>
        string Serialize(object data, Type[] types);

        /// <summary>
        /// Deserialize an XML string into an object.
        /// </summary>
        /// <typeparam name="T">Type of the object to be deserialized.</typeparam>
        /// <param name="xmlString">XML to deserialize.</param>
        /// <returns>Object that has been deserialized - or NULL if object could not be deserialized.</returns>
        T Deserialize<T>(string xmlString);

        /// <summary>
        /// Deserialize an XML string into an object - supplying additional
        /// type information for inner objects.
        /// </summary>
        /// <typeparam name="T">Type of the object to be deserialized.</typeparam>
        /// <param name="xmlString">XML to deserialize.</param>
        /// <param name="types">Additional type information for inner objects.</param>
        /// <returns>Object that has been deserialized - or NULL if the object could not be deserialized.</returns>
        T Deserialize<T>(string xmlString, Type[] types);

        /// <summary>
        /// Deserialize into an object who's type is only known at run-time.
        /// </summary>
        /// <param name="xmlString">XML of object to deserialize.</param>
        /// <param name="type">Runtime object type.</param>
        /// <returns>Deserialized object - or NULL if the object could not be serialized.</returns>
        object Deserialize(string xmlString, Type type);

        /// <summary>
        /// Check if an XML string could be deserialized into a given type.
        /// </summary>
        /// <typeparam name="T">Type of the object that the XML string should fit in.</typeparam>
        /// <param name="xmlString">XML to check for errors.</param>
        /// <returns>Empty string if XML OK, otherwise contains error message.</returns>
        string CheckXmlForErrors<T>(string xmlString);
    }
}
