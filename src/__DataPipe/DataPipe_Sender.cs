/*
 * Sends UDP datagrams to one resolved IPv4 endpoint, as raw bytes or as an encoded packet. The
 * constructor resolves the name and builds the socket, setting multicast TTL and loopback only in
 * multicast mode; the packet overload serializes into bytes and hands them to the raw overload,
 * which sends one datagram per call.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace __DataPipe
{
[System.Serializable]
public class DataPipe_SenderInfo
{
    public DataPipe_MessageType MessageType;
    public String TargetIPAddress;
    public ushort TargetPort;
    public int    PacketTTL;
    public DataPipe_SenderInfo()
    {
        MessageType = DataPipe_MessageType.Multicast;
        TargetIPAddress = "localhost";
        TargetPort = 5000;
        PacketTTL = 64;
    }
}

public class DataPipe_Sender : IDisposable
{
    private Socket SenderSocket;
    private IPEndPoint SenderIPEndPoint;
    private bool disposed = false;

    public DataPipe_Sender(DataPipe_SenderInfo SenderInfo)
    {
        IPHostEntry hostEntry;
        try
        {
            // If the name does not resolve, the constructor returns early with no socket. Send
            // then reports the host as not found, and Dispose allows for that null socket.
            hostEntry = Dns.GetHostEntry(SenderInfo.TargetIPAddress);
        }
        catch (Exception)
        {
            return;
        }

        // The first IPv4 address is used. If there is none, the constructor returns with no
        // socket, as for a name that does not resolve.
        IPAddress sendAddress = null;
        foreach (IPAddress address in hostEntry.AddressList)
        {
            if (address.AddressFamily == AddressFamily.InterNetwork)
            {
                sendAddress = address;
                break;
            }
        }
        if (sendAddress == null)
            return;

        int Port = SenderInfo.TargetPort;
        int TTL = SenderInfo.PacketTTL;

        SenderSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        if (SenderInfo.MessageType == DataPipe_MessageType.Multicast)
        {
            // The TTL limits how many router hops multicast datagrams make; loopback lets
            // receivers on the same host get them too.
            SenderSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, TTL);
            SenderSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, 1);
        }

        SenderIPEndPoint = new IPEndPoint(sendAddress, Port);
    }

    /// <summary>
    /// Writes a presence flag, the type as a length-prefixed UTF-8 string if present, a 4-byte
    /// little-endian data length, then the data; type "A" with data {1,2} gives 01 01 41 02 00 00
    /// 00 01 02, nine bytes.
    /// </summary>
    public void Send(DataPipePacket PacketToSend)
    { 
        byte[] sendData;

        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms, Encoding.UTF8))
            {
                bw.Write(PacketToSend.PacketObjectType != null);
                if (PacketToSend.PacketObjectType != null)
                    bw.Write(PacketToSend.PacketObjectType);
                // -1 marks null data, so the receiver can tell null from an empty array, which is
                // written as length 0 with no bytes.
                bw.Write(PacketToSend.PacketObjectData != null ? PacketToSend.PacketObjectData.Length : -1);
                if (PacketToSend.PacketObjectData != null)
                    bw.Write(PacketToSend.PacketObjectData);
            }
            sendData = ms.ToArray();
        }

        Send(sendData);
    }
    public void Send(byte[] BytesToSend)
    { 
        if (SenderSocket == null)
            throw new SocketException((int)SocketError.HostNotFound);
        // The whole array goes out as one datagram; the receiver's buffer holds 65000 bytes.
        SenderSocket.SendTo(BytesToSend, 0, BytesToSend.Length, SocketFlags.None, SenderIPEndPoint);
    }
    
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (SenderSocket != null)
                SenderSocket.Close();
            disposed = true;
        }

    }
} 

}
