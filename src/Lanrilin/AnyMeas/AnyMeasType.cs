using Lanrilin.Interfaces;
using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas
{
	/// <summary>
	/// Abstract object type providing common metadata for AnyMeas
	/// interface objects.
	/// </summary>
	[Serializable]
	public abstract class AnyMeasType : IByteArray
	{
		/// <summary>
		/// Virtual parameter indicating the source-code means the derived object
		/// represents its content as a vector, matrix, etc.
		/// </summary>
		[XmlIgnore]
		public abstract AnyMeasArrayTypes ArrayType
		{
			get;
		}

		/// <summary>
		/// Abstract data serializer method, returns the representation of
		/// content in a byte array to support wire representations.
		/// </summary>
		/// <param name="ByteArray">Output parameter containing the contents
		/// of seriaization.</param>
		public abstract void ToByteArray(out byte[] ByteArray);

		/// <summary>
		/// Abstract data deserializer method.
		/// </summary>
		/// <param name="ByteArray">Input buffer to read the serialized data
		/// from, parameter order is reverse of ToByteArray.</param>
		/// <returns>Success flag indicator</returns>
		public abstract bool FromByteArray(byte[] ByteArray);

		/// <summary>
		/// Persistent member containing a description of the record.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Definition of hash-code generator for message objects, implemented
		/// using source-code byte-array calculator symantics.
		/// </summary>
		/// <returns>Integer result of hash-result of serialized byte array of record content.</returns>
		public override int GetHashCode()
		{
			// The hash is recomputed from the current content on every call. A record changed
			// after being stored in a hashed collection will no longer be found there.
			byte[] temp;

			// Dump data to a stream
			this.ToByteArray(out temp);

			int result = 0;
			for (int i = 0; i < temp.Length; i++)
			{
				// The product wraps around in an unchecked context. An empty serialization hashes
				// to 0.
				result = (result * 31) ^ (temp[i]);
			}
			return result;
		}

		/// <summary>
		/// Implements a data record equality definitions predicated upon the data object type,
		/// and serialized data bytes.
		/// </summary>
		/// <param name="other">Data object with configurable type, content and description.</param>
		/// <returns>True if, and only if, the serialized content of the records C# data type are 
		/// identical.</returns>
		public override bool Equals(object other)
		{
			// Only the exact same runtime type can match, so a derived record never equals an
			// instance of its base type.
			if ((other == null) || !this.GetType().Equals(other.GetType()))
			{
				return false;
			}
			// Past the type check, equality rests on the serialized bytes.
			this.ToByteArray(out byte[] thisBytes);
			((AnyMeasType)other).ToByteArray(out byte[] otherBytes);
			return System.Linq.Enumerable.SequenceEqual(thisBytes, otherBytes);
		}

		/// <summary>
		/// Implements an equals operator for type <seealso cref="AnyMeasType"/>;
		/// allows use of this operator with derived types as well.
		/// </summary>
		/// <param name="left">Left hand side of == equality boolean expression, 
		/// any derived type of<seealso cref="AnyMeasType"/></param>
		/// <param name="right">Right hand side of == equality boolean expression, 
		/// any derived type of<seealso cref="AnyMeasType"/></param>
		/// <returns>True if, and only if, the operands are equivalent via
		/// <seealso cref="AnyMeasType.Equals(object)"/>. </returns>
		public static bool operator ==(
			AnyMeasType left, AnyMeasType right)
		{
			// Calling object.Equals rather than left == null keeps this operator from calling
			// itself without end. Two null operands count as equal.
			if (object.Equals(left, null))
			{
				return object.Equals(right, null);
			}
			else
			{
				// Here left is not null. A null right is handled by Equals, which returns false.
				return (left.Equals(right));
			}
		}

		/// <summary>
		/// Implements a not equals operator for type <seealso cref="AnyMeasType"/>;
		/// allows use of this operator with derived types as well.
		/// </summary>
		/// <param name="left">Left hand side of == equality boolean expression, 
		/// any derived type of<seealso cref="AnyMeasType"/></param>
		/// <param name="right">Right hand side of == equality boolean expression, 
		/// any derived type of<seealso cref="AnyMeasType"/></param>
		/// <returns>False if, and only if, the operands are equivalent via 
		/// <seealso cref="AnyMeasType.Equals(object)"/>. </returns>
		public static bool operator !=(
			AnyMeasType left, AnyMeasType right)
		{
			// Defined through == so the two operators always disagree.
			return !(left == right);
		}
	}
}
