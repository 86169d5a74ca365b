/*
 * Defines the AnyMeas device API and an implementation that talks to a device over an IByteIO byte
 * stream. Each command method takes the next transaction ID, builds a frame with
 * AnyMeasCmdInterface and sends it. It then polls a response queue until a reply with that ID
 * arrives or ResponseTimeoutms passes. The received-bytes handler runs every incoming byte through
 * two decoders. Command replies go into the queue under a shared lock, while QuickMeasView packets
 * whose type ID lies in the configured channel range are raised at once through OnStreamData. A
 * reply counts as success only when its CmdResp code is Responses.Success.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Lanrilin.Common;
using Lanrilin.Interfaces;
using Lanrilin.QuickMeasView;

namespace Lanrilin.AnyMeas
{
    /// <summary>
    /// Abstract API for an AnyMeas device. Each method returns true only when the operation
    /// completed, and read methods fill the object passed in rather than returning a new one.
    /// </summary>
    public abstract class AnyMeasInterface
    {
        //Delegate declaration for component to event
        public abstract event Action<AnyMeasStreamData> OnStreamData;

        //api abstract methods
        public abstract bool ReadInterfaceInfo(AnyMeasInterfaceInfo Info);
        public abstract bool WriteInterfaceInfo(AnyMeasInterfaceInfo info);
        public abstract bool StartAnyMeas();
        public abstract bool StopAnyMeas();
        public abstract bool SaveAnyMeasState();
        public abstract bool RestoreAnyMeasState();
        public abstract bool ReadAnyMeasArray(AnyMeasArrayTypes arrayType, UInt16 indexInArray, AnyMeasType arrayInfo);
        public abstract bool WriteAnyMeasArray(AnyMeasArrayTypes arrayType, UInt16 indexInArray, AnyMeasType arrayInfo);

        //Overloaded api class methods that make use of AnyMeasType to determine the array type
        public bool ReadAnyMeasArray(UInt16 indexInArray, AnyMeasType arrayInfo)
        {
            // The array type comes from the object itself, so the request always matches the type
            // of the object being filled or written.
            return ReadAnyMeasArray(arrayInfo.ArrayType, indexInArray, arrayInfo);
        }

        public bool WriteAnyMeasArray(UInt16 indexInArray, AnyMeasType arrayInfo)
        {
            return WriteAnyMeasArray(arrayInfo.ArrayType, indexInArray, arrayInfo);
        }
    }

    /// <summary>
    /// Implementation over a raw byte link. The constructor subscribes to the link's receive event,
    /// so replies and stream packets are decoded on whatever thread raises that event.
    /// </summary>
    public class AnyMeasInterface_ByteIO : AnyMeasInterface
    {
        private Interfaces.IByteIO byteIO;

        /// <summary>
        /// Guards AnyMeasResponseQueue, which the receive handler fills and WaitForAnyMeasResponse
        /// drains on the calling thread.
        /// </summary>
        private object AnyMeasDataLock;
        private ArrayList AnyMeasResponseQueue;
        private AnyMeasCmdInterface anyMeas;
        /// <summary>
        /// Holds the next ID to use. Each command post-increments it, and as a byte it wraps from
        /// 255 back to 0 in the default unchecked context.
        /// </summary>
        byte sequencedTransactionID = 0;

        /// <summary>
        /// Inclusive bounds on QuickMeasView PacketTypeID for raising OnStreamData; the defaults 0
        /// and UInt16.MaxValue let every valid packet through.
        /// </summary>
        public UInt16 StreamDataChannelRangeMinimum { get; set; }
        public UInt16 StreamDataChannelRangeMaximum { get; set; }

        /// <summary>
        /// How long, in milliseconds, each command waits for its reply before giving up.
        /// </summary>
        public UInt32 ResponseTimeoutms { get; set; } = 100;

        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public override event Action<AnyMeasStreamData> OnStreamData = delegate { };

        //Local copy of the Any Meas QMV Decoder
        private QuickMeasViewDecoder QMVDecoder = new QuickMeasViewDecoder();
        private QMVDecoderRetVals QMVRetVal = QMVDecoderRetVals.SyncError;
        private QuickMeasViewPacket QMVPacket;

        public AnyMeasInterface_ByteIO(Interfaces.IByteIO byteIO)
        {
            StreamDataChannelRangeMinimum = 0;
            StreamDataChannelRangeMaximum = UInt16.MaxValue;
            AnyMeasDataLock = new object();
            AnyMeasResponseQueue = new ArrayList();
            anyMeas = new AnyMeasCmdInterface();
            this.byteIO = byteIO;
            // From here on every received chunk is decoded by ByteIO_onBytesReceived.
            byteIO.onBytesReceived += ByteIO_onBytesReceived;
        }

        ~AnyMeasInterface_ByteIO()
        {
            if (this.byteIO != null)
                this.byteIO.onBytesReceived -= ByteIO_onBytesReceived;
        }

        /// <summary>
        /// Waits for an AnyMeas response to be received or a specified timeout period to occur.
        /// </summary>
        /// <returns>If an AnyMeas response is received by the specified timeout period then the 
        /// response is returned along with return of true, otherwise the method returns false
        /// with RespPacket set to null.</returns>
        private Boolean WaitForAnyMeasResponse(Byte TransactionID, UInt32 msTimeout, out Lanrilin.Common.CmdInterface.CmdRespPacket RespPacket)
        {
            Boolean MatchTransID = false;
            Lanrilin.Common.CmdInterface.CmdRespPacket tempPkt = null;
            Stopwatch RespTimeoutSW = new Stopwatch();

            RespTimeoutSW.Restart();
            RespPacket = null;
            while (true)
            {
                lock (this.AnyMeasDataLock)
                {
                    // Packets are taken oldest first, and each one is removed whether or not it
                    // matches. A reply to an earlier, timed-out command is therefore dropped here
                    // instead of satisfying a later one.
                    if (AnyMeasResponseQueue.Count > 0)
                    {
                        tempPkt = (CmdInterface.CmdRespPacket)AnyMeasResponseQueue[0];
                        AnyMeasResponseQueue.RemoveAt(0);
                        if (tempPkt.TransactionID == TransactionID)
                        {
                            MatchTransID = true;
                            break;
                        }
                        else
                        {
                            Debug.WriteLine(
                                $"Transaction ID Expected: 0x{TransactionID:X2}, was 0x{tempPkt.TransactionID:X2}");
                        }
                    }
                }
                
                // The timeout is checked after every pass, including passes where the queue was
                // empty, so the loop keeps polling until the deadline. With the default of 100 ms
                // it stops once more than 100 ms have passed.
                if (RespTimeoutSW.ElapsedMilliseconds > msTimeout)
                {
                    if(msTimeout > 100)
                    {
                        Console.WriteLine("timeout changed");
                    }
                    Debug.WriteLine($"Error - Transaction ID: 0x{TransactionID.ToString("X2")} timed out after {RespTimeoutSW.ElapsedMilliseconds}ms");
                    break;
                }
            }
            RespTimeoutSW.Stop();

            // RespPacket stays null unless a matching ID was found.
            if (MatchTransID == true)
                RespPacket = tempPkt;

            return MatchTransID;
        }

        #region AnyMeas Byte Decode
        //Byte Decode for Cmd/Responses
        private void ByteIO_onBytesReceived(byte[] bytes)
        {
            CmdInterface.DecoderRetVals RetVal;
            CmdInterface.CmdRespPacket TempPkt = new CmdInterface.CmdRespPacket();

            // Each byte goes to both decoders separately, because command replies and
            // QuickMeasView stream packets share the same byte stream.
            foreach (Byte b in bytes)
            {
                RetVal = anyMeas.ByteStreamToReponse(b, out TempPkt);
                if (RetVal == CmdInterface.DecoderRetVals.PacketValid)
                {
                    lock (AnyMeasDataLock)
                    {
                        // The decoded packet is queued under the lock, and the local is then
                        // pointed at a new instance so it no longer refers to the queued object.
                        AnyMeasResponseQueue.Add(TempPkt);
                        TempPkt = new CmdInterface.CmdRespPacket();
                    }
                }

                //QMV Decode
                QMVRetVal = this.QMVDecoder.DecodeStream(b, out QMVPacket);
                // Only complete, checksum- and footer-checked packets whose type ID is inside the
                // inclusive channel range are forwarded, wrapped in AnyMeasStreamData_QMVData.
                if ((QMVRetVal == QMVDecoderRetVals.QMVPacketValid) &&
                    (QMVPacket.PacketTypeID >= this.StreamDataChannelRangeMinimum) &&
                    (QMVPacket.PacketTypeID <= this.StreamDataChannelRangeMaximum))
                {
                    AnyMeasStreamData_QMVData TempAnyMeasData = new AnyMeasStreamData_QMVData();
                    TempAnyMeasData.QMVPacket = QMVPacket;
                    OnStreamData(TempAnyMeasData);
                }
            }
        }
        #endregion

        /// <summary>
        /// Reads device info structure.
        /// </summary>
        public override bool ReadInterfaceInfo(AnyMeasInterfaceInfo Info)
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;
            
            // The ID is taken before the frame is built, so the same value is used in the frame
            // and in the wait for its reply.
            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenReadInterfaceInfoCmd(TransactionID, out sendByteArray);
            if (this.SendCmdGetResp(sendByteArray, TransactionID, out RespPkt))
            {

                // A reply coded Success still makes the method return false if its data does not
                // parse into Info.
                if (Info.FromByteArray(RespPkt.Data))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes device info structure
        /// </summary>
        public override bool WriteInterfaceInfo(AnyMeasInterfaceInfo Info)
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;
            
            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenWriteInterfaceInfoCmd(TransactionID, Info, out sendByteArray);
            return SendCmdGetResp(sendByteArray, TransactionID, out RespPkt);
        }

        /// <summary>
        /// Starts Any Meas Streaming (Contiguous Measurements)
        /// </summary>
        public override bool StartAnyMeas()
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;
            
            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenStartAnyMeasCmd(TransactionID, out sendByteArray);
            return SendCmdGetResp(sendByteArray, TransactionID, out RespPkt);
            
        }

        public override bool StopAnyMeas()
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;

            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenStopAnyMeasCmd(TransactionID, out sendByteArray);
            return SendCmdGetResp(sendByteArray, TransactionID, out RespPkt);
        }

        public override bool SaveAnyMeasState()
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;
            
            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenSaveAnyMeasStateCmd(TransactionID, out sendByteArray);
            return SendCmdGetResp(sendByteArray, TransactionID, out RespPkt);

        }

        public override bool RestoreAnyMeasState()
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;

            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenRestoreAnyMeasStateCmd(TransactionID, out sendByteArray);
            return SendCmdGetResp(sendByteArray, TransactionID, out RespPkt);
        }

        /// <summary>
        /// Reads the array of the given type at the given index from the device and
        /// deserializes the reply into arrayInfo.
        /// </summary>
        public override bool ReadAnyMeasArray(AnyMeasArrayTypes type, UInt16 indexInArray, AnyMeasType arrayInfo)
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;

            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenReadAnyMeasArrayCmd(TransactionID, type, indexInArray, out sendByteArray);
            // As with ReadInterfaceInfo, a Success reply whose data cannot be parsed into
            // arrayInfo still yields false.
            if (SendCmdGetResp(sendByteArray, TransactionID, out RespPkt))
            {
                if (arrayInfo.FromByteArray(RespPkt.Data))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the specified array to the device at the given type and index.
        /// </summary>
        public override bool WriteAnyMeasArray(AnyMeasArrayTypes type, UInt16 indexInArray, AnyMeasType arrayInfo)
        {
            byte[] sendByteArray;
            Byte TransactionID;
            CmdInterface.CmdRespPacket RespPkt;

            TransactionID = this.sequencedTransactionID++;
            anyMeas.GenWriteAnyMeasArrayCmd(TransactionID, type, indexInArray, ref arrayInfo, out sendByteArray);
            return SendCmdGetResp(sendByteArray, TransactionID, out RespPkt);
        }
        //Sends an AnyMeas command and reads a response packet using the response TransactionID.
        //Method returns true if the command is successful, false if 
        //an error occurred, parameter respPacket is set to null if the method returns false.
        private Boolean SendCmdGetResp(byte[] byteArray, byte TransactionID, out Lanrilin.Common.CmdInterface.CmdRespPacket respPacket)
        {

            // A false result comes from one of three cases: the send fails, no reply with this ID
            // arrives within ResponseTimeoutms, or the reply code is anything other than Success.
            if (byteIO.SendBytes(byteArray) == true)
            {
                if (WaitForAnyMeasResponse(TransactionID, this.ResponseTimeoutms, out respPacket) == true)
                {
                    if ((AnyMeasCmdInterface.Responses)respPacket.CmdResp == AnyMeasCmdInterface.Responses.Success)
                    {
                        return true;
                    }
                }
            }
            respPacket = null;

            return false;
        }
    }
}
