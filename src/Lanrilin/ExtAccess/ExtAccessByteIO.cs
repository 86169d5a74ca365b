using Lanrilin.Interfaces;
using static Lanrilin.Common.CmdInterface;
using System.Collections;
using System;
using System.Linq;
using System.Threading;

/*
 * This Class implements the IMemAccess interface (memory access).  It uses IByteIO (sending and receiving bytes) to 
 * communicate with a TouchDevice that is using the ExternalAccess_CI classes (i.e. ExtAccessCalcIntf.cs).
 * All Address values are 32-bit unsigned ints and all lengths are 16-bit unsigned ints.
 * The commands and responses are slightly different than the commands and responses in ExtAccessCI (I2C) and
 * QMV (UART).  Commands and responses in that I2C and QMV allow transactions to Address0.
 * 
 * At this time the MaxWriteLength is limited by the I2CMaXTransfer (512 bytes).
 */

namespace Lanrilin.ExtAccess
{
    /// <summary>
    /// Sends one request at a time and matches the reply by transaction number; calls from several
    /// threads at once are not coordinated, since the transaction counter is unguarded.
    /// </summary>
    public class ExtAccessByteIO: IMemAccess
    {
        private IByteIO byteIO;
        private ExtAccessCmdInterface extAccessCmdInterface;
        private byte transactionID;
        private CmdRespPacket respPacket;
        private Queue extAccessRespQueue;
        private object extAccessRespQueueSync;


        public ExtAccessByteIO(IByteIO byteIO)
        {
            this.byteIO = byteIO;
            // Subscribed before any request is sent, so replies decoded from the receive event
            // land in the queue that AwaitResponse polls.
            byteIO.onBytesReceived += ByteIO_onBytesReceived;
            extAccessCmdInterface = new ExtAccessCmdInterface();
            transactionID = 0x00;
            extAccessRespQueue = new Queue();
            extAccessRespQueueSync = new object();
            ReadTimeoutMs = 100;
            WriteTimeoutMs = 100;
        }

        //Properties
        public ushort MaxReadLength { get { return 512; } set { } }
        public ushort MaxWriteLength { get { return 512; } set { } }
        public uint ReadTimeoutMs { get; set; }
        public uint WriteTimeoutMs { get; set; }

        //Methods
        public bool ReadMemory(uint Address, ushort Length, byte[] Buffer)
        {
            CmdRespPacket respPacket = null;
            byte[] txCmdByteArray;

            // The current transaction number goes into the packet and is used again below to pick
            // out the matching reply.
            extAccessCmdInterface.GenReadCmd(transactionID, Address, Length, out txCmdByteArray);

            // Drops replies left over from an earlier request that timed out, so a late reply
            // cannot be taken for this one.
            lock (extAccessRespQueueSync) extAccessRespQueue.Clear();

            byteIO.SendBytes(txCmdByteArray);

            // Blocks the calling thread for up to about ReadTimeoutMs polls of 1 ms each.
            respPacket = AwaitResponse(ReadTimeoutMs, transactionID);

            // Advanced even on timeout, so a late reply to this request carries an old number and
            // is skipped. The byte wraps from 255 back to 0.
            transactionID++;

            if ((respPacket == null) || (respPacket.CmdResp != 0) || (respPacket.Data == null))
                return false;
            else if (respPacket.Data.Length != Length)
                return false;
            else
            {
                // Buffer must hold at least Length bytes or this copy throws.
                Array.ConstrainedCopy(respPacket.Data, 0, Buffer, 0, Length);
                return true;
            }
        }

        public bool WriteMemory(uint Address, ushort Length, byte[] Buffer)
        {
            CmdRespPacket respPacket = null;
            byte[] txCmdByteArray;

            extAccessCmdInterface.GenWriteCmd(transactionID, Address, Buffer.Take(Length).ToArray(), out txCmdByteArray);

            lock (extAccessRespQueueSync) extAccessRespQueue.Clear();

            byteIO.SendBytes(txCmdByteArray);

            respPacket = AwaitResponse(WriteTimeoutMs, transactionID);

            transactionID++;

            if ((respPacket == null) || (respPacket.CmdResp != 0))
                return false;
            else
                return true; //Success
        }

        /// <summary>
        /// Polls the queue once per millisecond and throws away every packet whose transaction
        /// number does not match. With timeout 0 it checks the queue once and does not sleep. With
        /// timeout 100 it checks up to 101 times.
        /// </summary>
        private CmdRespPacket AwaitResponse(uint timeout, byte transactionID)
        {
            CmdRespPacket respPacket = null;

            do
            {
                lock (extAccessRespQueueSync)
                {
                    if (extAccessRespQueue.Count > 0)
                    {
                        respPacket = (CmdRespPacket)extAccessRespQueue.Dequeue();

                        if (respPacket.TransactionID == transactionID)
                            return respPacket; //Success
                    }
                }
            if (timeout != 0)
                System.Threading.Thread.Sleep(1);
            } while (timeout-- != 0);

            return null; //Timeout
        }

        /// <summary>
        /// Runs on the byte source's thread. The decoder keeps its state across calls, so a packet
        /// split over several callbacks is still assembled in order.
        /// </summary>
        private void ByteIO_onBytesReceived(byte[] bytes)
        {
            foreach (Byte b in bytes)
            {
                // respPacket here is the class field, not a local, and is overwritten for every
                // completed packet.
                if (extAccessCmdInterface.ByteStreamToReponse(b, out respPacket) == DecoderRetVals.PacketValid)
                {
                    // Shares this lock with AwaitResponse so that enqueue and dequeue never
                    // overlap.
                    lock (extAccessRespQueueSync)
                    {
                        extAccessRespQueue.Enqueue(respPacket);
                    }
                }
            }
        }
    }
}
