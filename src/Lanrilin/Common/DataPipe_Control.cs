using System;

namespace Lanrilin.Common
{
    /// <summary>
    /// Base of the DataPipe sender and receiver: an end of the pipe with a description.
    /// </summary>
    public abstract class DataPipe_Control
    {
        public abstract string Description { get; protected set; }
    }

    /// <summary>
    /// What goes through the DataPipe: the object's type name and its bytes, serialized whole.
    /// </summary>
    [Serializable]
    public class DataPipePacket
    {
        public string PacketObjectType;
        public byte[] PacketObjectData;
    }
}
