/*
 * Receives UDP datagrams on a background thread, turns each one into a DataPipePacket and raises
 * OnReceivedDataPipePacket with it. Enable resolves the target address, binds a socket for either
 * multicast or unicast, and starts the feed thread. Disable runs Dispose, which tells that thread
 * to stop, leaves any multicast group and closes the socket. The thread and the control methods
 * share the socket, the endpoint and the exit flag, so receiving happens only between Enable and
 * Disable. Deserialization goes through a binder that admits only the packet type and the types of
 * its fields.
 */
using System;
using System.Linq;

using System.Net;
using System.Net.Sockets;

using System.Threading;

using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using __DataPipe;

namespace Lanrilin.Common
{
    public class DataPipe_Receiver : DataPipe_Control, IDisposable
    {
        #region property
        public override string Description { get; protected set; }
        public bool IsEnabled { get; private set; }
        /// <summary>
        /// Replaced by the argument of an Enable call once address resolution succeeds; before that
        /// it is a new default instance.
        /// </summary>
        public DataPipe_ReceiverInfo ReceiverInfo { get; private set; }
        #endregion

        #region field
        Socket ReceiverSocket;
        IPEndPoint ReceiverIPEndPoint;

        /// <summary>
        /// Background thread that runs ReceiveThreadFunc; a new one is created on each successful
        /// Enable.
        /// </summary>
        Thread FeedThread;       

        /// <summary>
        /// Set by Dispose to stop the receive loop, which checks it at the top of each pass.
        /// </summary>
        bool bThreadExit;
        /// <summary>
        /// Records that Enable took the multicast path, so Dispose knows whether to drop group
        /// membership.
        /// </summary>
        bool bDoingMulticast;

        /// <summary>
        /// First IPv4 address from the last DNS lookup; if a lookup yields none, it keeps its
        /// previous value, which starts as IPAddress.None.
        /// </summary>
        IPAddress ReceiveAddress = IPAddress.None;
        #endregion

#region event
        /// <summary>
        /// Starts with an empty handler so the receive loop can raise it without a null check;
        /// handlers run on the feed thread, not the caller's.
        /// </summary>
        public event Action<DataPipePacket> OnReceivedDataPipePacket = (e) => { };        
#endregion

#region dispose
        private bool disposed = false;
        #endregion        

#region constructor/deconstructor
        public DataPipe_Receiver(string description)
        {
            this.Description = description;
            IsEnabled = false;
            ReceiverInfo = new DataPipe_ReceiverInfo();
        }       
        /// <summary>
        /// On the finalizer path, Disable does nothing unless the receiver is still enabled.
        /// </summary>
        ~DataPipe_Receiver()
        {
            Disable();
        }
#endregion

#region interface
        /// <summary>
        /// Returns false if already enabled or if DNS resolution of TargetIPAddress throws; a
        /// failed Bind closes the new socket and rethrows, leaving IsEnabled false.
        /// </summary>
        public bool Enable(DataPipe_ReceiverInfo receiverInfo)
        {
            if (IsEnabled) return false;

            IPHostEntry hInfo;

            try
            {
                hInfo = Dns.GetHostEntry(receiverInfo.TargetIPAddress);
            }   
            catch
            {
                return false;
            }

            // Takes only the first IPv4 address, because the socket is created for
            // AddressFamily.InterNetwork.
            foreach (IPAddress addr in hInfo.AddressList)
            {
                if (addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    ReceiveAddress = addr;
                    break;
                }
            }

            this.ReceiverInfo = receiverInfo;

            ReceiverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            bDoingMulticast = false;
            if(ReceiverInfo.MessageType == DataPipe_MessageType.Multicast)
            {// Multicast Socket setting
                // ReuseAddress lets several sockets on this host bind the same port, as multicast
                // listeners sharing a group port need.
                ReceiverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

                // Binds to the target port on every local interface; the group itself is chosen
                // through membership below.
                ReceiverIPEndPoint = new IPEndPoint(IPAddress.Any, ReceiverInfo.TargetPort);
                try { ReceiverSocket.Bind(ReceiverIPEndPoint); }
                catch { ReceiverSocket.Close(); throw; }

                // If MulticastAddress.IsValid accepts the resolved address, the socket joins that
                // group on any interface; otherwise only multicast loopback is turned on.
                if(MulticastAddress.IsValid(ReceiveAddress.ToString()))
                {
                    ReceiverSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(ReceiveAddress, IPAddress.Any));
                }
                else
                {
                    ReceiverSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, 1);
                }

                bDoingMulticast = true;
            }
            else
            {// Unicast Socket setting
                ReceiverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

                // Unicast binds to the resolved address itself, so that address must belong to
                // this host for Bind to succeed.
                ReceiverIPEndPoint = new IPEndPoint(ReceiveAddress, ReceiverInfo.TargetPort);
                try { ReceiverSocket.Bind(ReceiverIPEndPoint); }
                catch { ReceiverSocket.Close(); throw; }
            }

            IsEnabled = true;

            // Clears the flags left by an earlier Disable, so that a later Dispose runs its
            // cleanup again.
            this.disposed = false;
            bThreadExit = false;
            FeedThread = new Thread(new ParameterizedThreadStart(ReceiveThreadFunc));
            FeedThread.IsBackground = true;
            FeedThread.SetApartmentState(ApartmentState.STA);
            FeedThread.Start(this);

            return true;
        }
        public bool Disable()
        {
            if (!IsEnabled) return false;

            // Dispose stops the thread and closes the socket; IsEnabled is cleared afterwards so
            // Enable can be called again.
            Dispose();
            IsEnabled = false;

            return true;
        }
        public void ReceiveThreadFunc(Object Param1)
        {
            // Starts as the bound endpoint; each ReceiveFrom overwrites it with the sender's
            // address.
            EndPoint remoteEP = ReceiverIPEndPoint;

            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new DataPipePacketBinder();

            // A single buffer is reused for every datagram; 65000 bytes is just under the largest
            // IPv4 UDP payload.
            Byte[] receiveBytes = new Byte[65000];

            DataPipePacket packet = new DataPipePacket();

            while (!bThreadExit)
            {
                int receivedSize = 0;

                // Polls Available instead of blocking in ReceiveFrom, so the loop keeps seeing
                // bThreadExit; when no data is waiting it sleeps 1 ms per pass.
                if (ReceiverSocket.Available > 0)
                {
                    receivedSize = ReceiverSocket.ReceiveFrom(receiveBytes, SocketFlags.None, ref remoteEP);                   

                    if(receivedSize > 0)
                    {
                        // deserialization
                        try
                        {
                            // Reads only this datagram's bytes, since the buffer may still hold
                            // the tail of a longer earlier one.
                            using (MemoryStream mstream = new MemoryStream(receiveBytes, 0, receivedSize))
                            {
                                packet = formatter.Deserialize(mstream) as DataPipePacket;
                            }
                        }
                        catch (Exception)
                        {// malformed or unexpected datagram; skip it
                            packet = null;
                        }

                        // A failed cast (as yields null) or a type the binder rejects ends here,
                        // and the datagram is dropped without raising the event.
                        if (packet == null) continue;

                        OnReceivedDataPipePacket(packet);
                    }
                }
                else
                {// data gathering loop is running too fast. confine the loop;
                    Thread.Sleep(1);
                }
            }           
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
                if(FeedThread != null)
                {
                    // Signals the loop, then waits up to 1000 ms for it to finish before the
                    // socket is closed beneath it.
                    bThreadExit = true;
                    FeedThread.Join(1000);
                }
                
                if(bDoingMulticast)
                {// Multicast
                    // Mirrors the join in Enable: membership is dropped only under the same
                    // condition that added it.
                    if (MulticastAddress.IsValid(ReceiveAddress.ToString()))
                    {
                        ReceiverSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(ReceiveAddress, IPAddress.Any));
                    }
                }                

                if (ReceiverSocket != null)
                    ReceiverSocket.Close();

                disposed = true;
            }            
        }
        #endregion

        // only the packet type and the types of its fields may be deserialized
        sealed class DataPipePacketBinder : SerializationBinder
        {
            /// <summary>
            /// Built once: DataPipePacket plus the declared type of each of its instance fields,
            /// public or not.
            /// </summary>
            static readonly Type[] AllowedTypes = new[] { typeof(DataPipePacket) }
                .Concat(typeof(DataPipePacket).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.FieldType))
                .ToArray();

            /// <summary>
            /// Matches on the full type name only and ignores the assembly name; any other name
            /// throws SerializationException, which the receive loop catches so the datagram is
            /// skipped.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type allowed in AllowedTypes)
                {
                    if (allowed.FullName == typeName) return allowed;
                }

                throw new SerializationException("Unexpected type in data pipe packet: " + typeName);
            }
        }
    }
}
