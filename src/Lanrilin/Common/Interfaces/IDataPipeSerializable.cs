using Lanrilin.Interfaces;

namespace Lanrilin.Common.Interfaces
{
    /// <summary>
    /// Byte-array object that also reports an ObjectType string.
    /// </summary>
    public interface IDataPipeSerializable : IByteArray
    {
        string ObjectType
        {
            get;
        }
    }
}
