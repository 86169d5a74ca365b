/*
 * Sends DataPipePacket objects as single UDP datagrams to one resolved IPv4 endpoint. Enable
 * resolves the target, creates the socket and fixes the endpoint. Send serializes a packet with
 * BinaryFormatter and transmits it, and the IDataPipeSerializable overload wraps the data in a
 * packet first. Disable runs Dispose, which closes the socket, and Enable may then be called
 * again.
 */
using System;
using System.Linq;

using System.Net;
using System.Net.Sockets;


using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using Lanrilin.Common.Interfaces;
using __DataPipe;

namespace Lanrilin.Common
{
    public class DataPipe_Sender : DataPipe_Control, IDisposable
    {
        #region property
        public override string Description { get; protected set; }
        public bool IsEnabled { get; private set; }
        /// <summary>
        /// Set only when Enable succeeds; until then it is a new default instance.
        /// </summary>
        public DataPipe_SenderInfo SenderInfo { get; private set; }
        #endregion        

        #region field
        Socket SenderSocket;
        IPEndPoint SenderIPEndPoint;        
        #endregion

#region dispose
        private bool disposed = false;
        #endregion

#region constructor/destructor
        public DataPipe_Sender(string description)
        {
            this.Description = description;

            IsEnabled = false;
            SenderInfo = new DataPipe_SenderInfo();
        }
        ~DataPipe_Sender()
        {
            Disable();
        }
#endregion

        #region interface        
        /// <summary>
        /// Returns false if already enabled, if the DNS lookup throws, or if the lookup yields no
        /// IPv4 address; no socket is created in those cases.
        /// </summary>
        public bool Enable(DataPipe_SenderInfo senderInfo)
        {
            if (IsEnabled) return false;

            IPHostEntry hInfo;

            try
            {
                hInfo = Dns.GetHostEntry(senderInfo.TargetIPAddress);
            }   
            catch
            {
                return false;
            }

            IPAddress serverIpAddr = null;

            foreach(IPAddress addr in hInfo.AddressList)
            {
                if(addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    serverIpAddr = addr;
                    break;
                }
            }
            if (serverIpAddr == null) return false;
            
            int sendPort = senderInfo.TargetPort;
            int packetTTL = senderInfo.PacketTTL;

            SenderSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // For multicast, TTL limits how many router hops a datagram may cross (1 keeps it on
            // the local subnet), and loopback lets receivers on this host get it too.
            if(senderInfo.MessageType == DataPipe_MessageType.Multicast)
            {
                SenderSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, packetTTL);
                SenderSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, 1);
            }

            // The sender binds nothing; every SendTo call uses this endpoint.
            SenderIPEndPoint = new IPEndPoint(serverIpAddr, sendPort);          

            SenderInfo = senderInfo;
            IsEnabled = true;
            // Reset so that Dispose, after a later Disable, closes this new socket.
            this.disposed = false;

            return true;
        }
        public bool Disable()
        {
            if (!IsEnabled) return false;

            Dispose();
            IsEnabled = false;

            return true;
        }
        /// <summary>
        /// Returns false without sending when not enabled; each call makes one datagram, so the
        /// serialized packet must fit in a single UDP payload.
        /// </summary>
        public bool Send(DataPipePacket PacketToSend)
        {
            if (!IsEnabled) return false;
            
            BinaryFormatter Formatter = new BinaryFormatter();

            byte[] bytes;

            using (MemoryStream mstream = new MemoryStream())
            {
                Formatter.Serialize(mstream, PacketToSend);
                // ToArray copies only the bytes written, so the datagram carries no unused buffer
                // tail.
                bytes = mstream.ToArray();
            }

            SenderSocket.SendTo(bytes, 0, bytes.Length, SocketFlags.None, SenderIPEndPoint);

            return true;
        }
        /// <summary>
        /// Fills the packet's data through the out parameter and its type from data.ObjectType,
        /// then delegates; when the sender is disabled the packet is still built, and the delegated
        /// call returns false.
        /// </summary>
        public bool Send(IDataPipeSerializable data)
        {
            DataPipePacket packetToSend;

            packetToSend = new DataPipePacket();
            data.ToByteArray(out packetToSend.PacketObjectData);
            packetToSend.PacketObjectType = data.ObjectType;

            return Send(packetToSend);
        }
        #endregion

        #region dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // dispose sequence 
        protected virtual void Dispose(bool disposing)
        {
            // Cleanup runs once per Enable, because only Enable resets this flag.
            if (!disposed)
            {
                if (SenderSocket != null)
                    SenderSocket.Close();

                disposed = true;
            }
        }
        #endregion
    }
}
