/*
 * Defines the receive callback types and the two-field packet the sender encodes and the receiver
 * decodes.
 */
using System;

namespace __DataPipe
{
public delegate void RawDataCallback(byte[] ReceivedBytes);
public delegate void DataPipePacketCallback(DataPipePacket ReceivedPacket);

[System.Serializable]
public struct DataPipePacket
{
    public String PacketObjectType;
    public byte[] PacketObjectData;
}

}
