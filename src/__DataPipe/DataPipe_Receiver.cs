/*
 * Receives UDP datagrams on a background thread and passes each to the callbacks in the receiver
 * settings. The constructor resolves the name, binds either to any local address on the port and
 * joins a multicast group, or to the resolved address itself, then starts the polling thread. Each
 * datagram may be decoded as a packet in the sender's layout and is also offered as a raw copy;
 * Dispose stops the thread, leaves the group and closes the socket.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;


namespace __DataPipe
{
[Serializable]
public enum DataPipe_MessageType : int
{
    Unicast = 0,
    Multicast = 1,
    Broadcast = 2
}

[System.Serializable]
public class DataPipe_ReceiverInfo
{
    public DataPipe_MessageType MessageType;

    public String TargetIPAddress;
    public ushort TargetPort;

    /// <summary>
    /// XmlIgnore keeps the callback delegates out of XML serialization, so only mode, address and
    /// port are saved.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public RawDataCallback rawDataCallback;
    [System.Xml.Serialization.XmlIgnore]
    public DataPipePacketCallback dataPipePacketCallback;

    public DataPipe_ReceiverInfo()
    {
        MessageType = DataPipe_MessageType.Multicast;
        TargetIPAddress = "localhost";
        TargetPort = 5000;
        rawDataCallback = null;
        dataPipePacketCallback = null;
    }
}

public class DataPipe_Receiver : IDisposable
{
    IPAddress ReceiveAddress = IPAddress.None;
    private Socket ReceiverSocket;
    private IPEndPoint ReceiverIPEndPoint;

    private Thread FeedThread;
    private bool bThreadExit;

    /// <summary>
    /// Set only in the multicast branch, so Dispose knows whether a group membership may need
    /// dropping.
    /// </summary>
    private bool bDoingMulticast;
    private DataPipe_ReceiverInfo ReceiverInfo;

    private bool disposed = false;

    /// <summary>
    /// If the name does not resolve, the constructor returns with no socket and no thread, so no
    /// callbacks ever fire; Dispose copes because it checks both for null.
    /// </summary>
    public DataPipe_Receiver(DataPipe_ReceiverInfo ReceiverInfoIn)
    {
        IPHostEntry hostEntry;
        try
        {
            hostEntry = Dns.GetHostEntry(ReceiverInfoIn.TargetIPAddress);
        }
        catch (Exception)
        {
            return;
        }
        
        foreach (IPAddress address in hostEntry.AddressList)
        {
            if (address.AddressFamily == AddressFamily.InterNetwork)
            {
                ReceiveAddress = address;
                break;
            }
        }

        ReceiverInfo = ReceiverInfoIn;
        ReceiverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        bDoingMulticast = false;

        // check for valid multicast address to use (Class D - 224.0.0.0 to 239.x.x.x)
        if (ReceiverInfo.MessageType == DataPipe_MessageType.Multicast)
        {
            // ReuseAddress must be set before Bind to take effect; it lets several receivers on
            // one host bind the same port.
            ReceiverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

            // For multicast the socket binds to any local address on the port, not to the group
            // address, and joins the group once it is bound.
            ReceiverIPEndPoint = new IPEndPoint(IPAddress.Any, ReceiverInfo.TargetPort);
            try { ReceiverSocket.Bind(ReceiverIPEndPoint); }
            catch { ReceiverSocket.Close(); throw; }

            if (MulticastAddress.IsValid(ReceiveAddress.ToString()))
            { 
                // multicast enabled
                ReceiverSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(ReceiveAddress, IPAddress.Any));
            }
            else 
            { 
                // multicast not enabled but IGMP loopback
                ReceiverSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, 1);
            }
            bDoingMulticast = true;
         }
        else
        {
            ReceiverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

            // Here the socket binds to the resolved address itself, so it must belong to this host
            // or Bind throws, and the socket is closed before the exception propagates.
            ReceiverIPEndPoint = new IPEndPoint(ReceiveAddress, ReceiverInfo.TargetPort);
            try { ReceiverSocket.Bind(ReceiverIPEndPoint); }
            catch { ReceiverSocket.Close(); throw; }
        }

        // The thread starts last, after the socket and endpoint it reads are set; as a background
        // thread it does not keep the process alive.
        bThreadExit = false;
        FeedThread = new Thread(new ParameterizedThreadStart(ReceiveThreadFunc));
        FeedThread.IsBackground = true;
        FeedThread.SetApartmentState(ApartmentState.STA);
        FeedThread.Start(this);
    }
    public void ReceiveThreadFunc(Object Param1)
    { 
        EndPoint senderEndPoint = ReceiverIPEndPoint;
        byte[] ReceiveBuffer = new byte[65000];
        // One struct is reused, but the callback receives a copy and both fields are rewritten for
        // each datagram.
        DataPipePacket Packet = new DataPipePacket();

        while (!bThreadExit)
        {
            int receivedBytes = 0;
            // Reading only when data is waiting keeps ReceiveFrom from blocking, so the loop can
            // see bThreadExit set by Dispose.
            if (ReceiverSocket.Available > 0)
            {
                receivedBytes = ReceiverSocket.ReceiveFrom(ReceiveBuffer, SocketFlags.None, ref senderEndPoint);
            }
            if (receivedBytes > 0)
            {
                // callback to dispatch the received data packet
                if (this.ReceiverInfo.dataPipePacketCallback != null)
                { 
                    bool bPacketComplete = true;
                    try
                    {
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(ReceiveBuffer, 0, receivedBytes))
                        {
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(ms, Encoding.UTF8))
                            {
                                // Fields are read in the order Send writes them; a datagram too
                                // short for its header throws EndOfStreamException, an
                                // IOException, and is not passed on as a packet.
                                Packet.PacketObjectType = br.ReadBoolean() ? br.ReadString() : null;
                                int dataLength = br.ReadInt32();
                                // The length is capped at the datagram size, and ReadBytes returns
                                // fewer bytes if the stream ends first; a length of -1 gives null
                                // data.
                                if (dataLength > receivedBytes)
                                    dataLength = receivedBytes;
                                Packet.PacketObjectData = (dataLength >= 0) ? br.ReadBytes(dataLength) : null;
                            }
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // datagram does not hold a complete packet
                        bPacketComplete = false;
                    }
                    catch (FormatException)
                    {
                        // datagram does not hold a complete packet
                        bPacketComplete = false;
                    }

                    if (bPacketComplete)
                        this.ReceiverInfo.dataPipePacketCallback.Invoke(Packet);
                }
                // Raw bytes are delivered even when packet decoding failed, after the packet
                // callback when both are set.
                if (this.ReceiverInfo.rawDataCallback != null)
                { 
                    // A new exact-length copy lets the callback keep the bytes while the buffer is
                    // reused for the next datagram.
                    byte[] ReceivedBytes = new byte[receivedBytes];
                    Array.Copy(ReceiveBuffer, ReceivedBytes, receivedBytes);
                    this.ReceiverInfo.rawDataCallback.Invoke(ReceivedBytes);
                }
            }
        }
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
            // The flag stops the loop, and up to one second is allowed for the thread to finish
            // before the socket is closed under it.
            bThreadExit = true;
            if (FeedThread != null)
                FeedThread.Join(1000);

            if (bDoingMulticast)
            { 
                if (MulticastAddress.IsValid(ReceiveAddress.ToString()))
                { 
                    // multicast enabled
                    ReceiverSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(ReceiveAddress, IPAddress.Any));
                }
                else
                { 
                    // multicast not enabled but IGMP loopback
                }
            }
            if (ReceiverSocket != null)
                ReceiverSocket.Close();
            disposed = true;
        }
    }
}
}
