/*
 * Extension helpers for the library's AnyMeas types. One clones a value by round-tripping it
 * through bytes, and the other looks up an array size by array type.
 */
using System.Linq;
using Lanrilin.AnyMeas;

namespace Models
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The copy holds only what ToByteArray writes and FromByteArray reads back. The new()
        /// constraint is needed to build the empty target.
        /// </summary>
        public static T Copy<T>(this T source)
            where T: AnyMeasType, new()
        {
            var copy = new T();

            source.ToByteArray(out byte[] bytes);
            copy.FromByteArray(bytes);
            return copy;
        }

        /// <summary>
        /// Returns the size from the first descriptor whose type matches. When none matches it
        /// returns 0.
        /// </summary>
        public static int GetArraySize(this AnyMeasInterfaceInfo interfaceInfo, AnyMeasArrayTypes arrayType)
        {
            return interfaceInfo.AnyMeasArrayDescriptors
                .Where(descriptor => descriptor.ArrayType == arrayType)
                .Select(descriptor => descriptor.ArraySize)
                .FirstOrDefault();
        }
    }
}
