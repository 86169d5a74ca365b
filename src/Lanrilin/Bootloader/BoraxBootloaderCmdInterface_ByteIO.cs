/*
 * Drives the bootloader over an IByteIO stream and maps each exchange to a RetVals result. Each
 * public command takes the next transaction ID, builds bytes with BoraxBootloaderCmdInterface,
 * sends them, then polls a shared queue until a response with that ID arrives or ResponseTimeoutms
 * passes. The receive handler feeds incoming bytes to the same command interface and enqueues each
 * valid packet under a lock, and the waiting side takes packets from the front under that lock. A
 * memory read is a two-step exchange: a read command, then a status request whose address, length
 * and Fletcher-16 checksum are checked before the data is copied out. The IMemAccess members
 * reduce ReadMemory and WriteMemory to a bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

using Lanrilin.Interfaces;
using Lanrilin.Common;

namespace Lanrilin.Bootloader
{
    public class BoraxBootloaderCmdInterface_ByteIO : IBootloader, IMemAccess
    {
        /// <summary>
        /// One instance both builds outgoing commands and is fed every received byte.
        /// </summary>
        private readonly BoraxBootloaderCmdInterface _bootloaderCmdInterface;
        private readonly IByteIO _byteIO;

        /// <summary>
        /// Guards the response queue, which the receive handler adds to and
        /// WaitForBootloaderResponse removes from.
        /// </summary>
        private readonly object _bootloaderDataLock;
        private readonly ArrayList _bootloaderResponseQueue;
        /// <summary>
        /// Each command reads this value and then increments it; as a byte it wraps from 255 to 0.
        /// </summary>
        private byte _sequentialTransactionID;

        /// <summary>
        /// Reported through IMemAccess and checked by ReadMemory and WriteMemory before any command
        /// is built.
        /// </summary>
        private const ushort MaxReadLength = 512;
        private const ushort MaxWriteLength = 512;

        /// <summary>
        /// Limit in milliseconds that SendCmdGetResp passes to WaitForBootloaderResponse for every
        /// command.
        /// </summary>
        public uint ResponseTimeoutms { get; set; } = 250;

        /// <param name="byteIO">Byte stream used to exchange packets with the bootloader.</param>
        public BoraxBootloaderCmdInterface_ByteIO(IByteIO byteIO)
        {
            _bootloaderCmdInterface = new BoraxBootloaderCmdInterface();
            _byteIO = byteIO;
            _bootloaderDataLock = new object();
            _bootloaderResponseQueue = new ArrayList();
            // Subscribing in the constructor means responses are queued from the first command on.
            _byteIO.onBytesReceived += ByteIO_onBytesReceived;
        }

        ~BoraxBootloaderCmdInterface_ByteIO()
        {
            if (_byteIO != null)
                _byteIO.onBytesReceived -= ByteIO_onBytesReceived;
        }

        /// <summary>
        /// The setters ignore assigned values, so callers always see the 512-byte constants.
        /// </summary>
        ushort IMemAccess.MaxReadLength { get => MaxReadLength; set { } }
        ushort IMemAccess.MaxWriteLength { get => MaxWriteLength; set { } }

        /// <summary>
        /// Bytes are decoded one at a time, and each byte that completes a valid packet queues it,
        /// so one call can queue none, one or several packets.
        /// </summary>
        private void ByteIO_onBytesReceived(byte[] bytes)
        {
            CmdInterface.DecoderRetVals retVal;
            CmdInterface.CmdRespPacket respPacket = new CmdInterface.CmdRespPacket();
            foreach (byte @byte in bytes)
            {
                retVal = _bootloaderCmdInterface.ByteStreamToReponse(@byte, out respPacket);
                if (retVal == CmdInterface.DecoderRetVals.PacketValid)
                {
                    lock (_bootloaderDataLock)
                    {
                        _bootloaderResponseQueue.Add(respPacket);
                        respPacket = new CmdInterface.CmdRespPacket();
                    }
                }
            }
        }

        /// <summary>
        /// Busy-polls the queue with no sleep, always taking the oldest packet first. A packet with
        /// a different ID is logged and dropped for good, so a late reply to an earlier timed-out
        /// command is discarded. For example, when waiting for ID 5 with queued IDs 4 then 5, ID 4
        /// is dropped and ID 5 is returned. The timeout is checked after each poll, so the method
        /// gives up once elapsed time exceeds msTimeout.
        /// </summary>
        private bool WaitForBootloaderResponse(byte TransactionID, uint msTimeout,
            out CmdInterface.CmdRespPacket RespPacket)
        {
            bool gotResp = false;
            CmdInterface.CmdRespPacket packetFound = null;
            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
            timer.Restart();
            RespPacket = null;

            while (gotResp == false)
            {
                lock (_bootloaderDataLock)
                {
                    if (_bootloaderResponseQueue.Count > 0)
                    {
                        packetFound = (CmdInterface.CmdRespPacket)_bootloaderResponseQueue[0];
                        _bootloaderResponseQueue.RemoveAt(0);

                        // Validate that request's transaction ID was found
                        if (packetFound.TransactionID == TransactionID)
                        {
                            gotResp = true;
                            // Leaving the loop here skips the timeout check, so a match found late
                            // still counts.
                            break;
                        }
                        else
                        {
                            Debug.WriteLine($"Transaction ID Expected: 0x{TransactionID:X2}, was 0x{packetFound.TransactionID:X2}");
                        }
                    }
                }

                if (timer.ElapsedMilliseconds > msTimeout)
                {
                    if (msTimeout > 100)
                    {
                        Console.WriteLine("timeout changed");
                    }
                    Debug.WriteLine($"Error - Transaction ID: 0x{TransactionID.ToString("X2")} timed out after {timer.ElapsedMilliseconds}ms");
                    break;
                }
            }
            timer.Stop();

            // RespPacket stays null unless the matching ID was found.
            if (gotResp) RespPacket = packetFound;
            return gotResp;
        }

        /// <summary>
        /// Returns true only when sending succeeds and the matching reply carries SUCCESS. A
        /// matching reply with an error code is logged by type, but on every failure respPacket
        /// ends as null, so callers never see the data of an error reply.
        /// </summary>
        private bool SendCmdGetResp(byte[] byteArray, byte TransactionID,
            out CmdInterface.CmdRespPacket respPacket)
        {
            if (_byteIO.SendBytes(byteArray))
            {
                if (WaitForBootloaderResponse(TransactionID, ResponseTimeoutms, out respPacket) &&
                    respPacket.CmdResp == (byte)BoraxBootloaderCmdInterface.Responses.SUCCESS)
                {
                    return true;
                }
                else if (respPacket != null)
                {
                    switch (respPacket.CmdResp)
                    {
                        case (byte)BoraxBootloaderCmdInterface.Responses.CHECKSUM_ERROR:
                            Debug.WriteLine("BL: Checksum Error");
                            break;
                        case (byte)BoraxBootloaderCmdInterface.Responses.INVALID_OPERAND:
                            Debug.WriteLine("BL: Invalid Operand");
                            break;
                        case (byte)BoraxBootloaderCmdInterface.Responses.FAILURE:
                            Debug.WriteLine("BL: Failure");
                            break;
                    }
                }
            }
            respPacket = null;
            return false;
        }

        /// <summary>
        /// Every command follows this pattern; any failure, including an error code from the
        /// bootloader, becomes FailToCommunicate.
        /// </summary>
        public RetVals Flush()
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenFlushCmd(packetID, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        /// <summary>
        /// The layout is always ImageLayouts.Native; arguments are passed on by name, although
        /// GenFormatImageCmd takes the HID descriptor address before the I2C address.
        /// </summary>
        public RetVals FormatImage(byte numRegions, uint entryPoint, byte i2cAddress, ushort hidDescriptorAddress, byte reportID)
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenFormatImageCmd(packetID, ImageLayouts.Native, numRegions, entryPoint,
                hidDescriptorAddress, i2cAddress, reportID, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        public RetVals FormatRegion(byte regionNumber, uint regionOffset, uint regionSize, uint regionChecksum)
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenFormatRegionCmd(packetID, regionNumber, regionOffset, regionSize,
                regionChecksum, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        /// <summary>
        /// On failure status is still a fresh default object; on success FromByteArray fills it
        /// from the reply's Data.
        /// </summary>
        public RetVals GetStatus(out BootloaderStatus status)
        {
            status = new BootloaderStatus();
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenGetStatusCmd(packetID, out cmdArray);


            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            status.FromByteArray(respPacket.Data);

            return RetVals.Success;
        }

        public RetVals Reset()
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenResetCmd(packetID, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        public RetVals Validate(ValidationType validationType)
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenValidateCmd(packetID, validationType, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        /// <summary>
        /// The length field sent comes from data.Length, as GenWriteCmd lays it out.
        /// </summary>
        public RetVals WriteData(uint offset, uint numBytes, byte[] data)
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenWriteCmd(packetID, offset, data, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        public RetVals InvokeBootloader()
        {
            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenInvokeBootloaderCmd(packetID, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        public RetVals WriteMemory(uint offset, ushort numBytes, byte[] data)
        {
            // Rejecting here returns before a transaction ID is taken, so the counter only
            // advances for commands that are built.
            if (numBytes > MaxWriteLength || data.Length > MaxWriteLength)
            {
                return RetVals.BadData;
            }

            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenWriteMemoryCmd(packetID, offset, numBytes, data, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            return RetVals.Success;
        }

        public RetVals ReadMemory(uint offset, ushort numBytes, byte[] data)
        {
            // The buffer must hold at least numBytes, since the validated data is copied into it
            // from index 0.
            if (numBytes > MaxReadLength || data.Length < numBytes)
            {
                return RetVals.BadData;
            }

            CmdInterface.CmdRespPacket respPacket;
            byte[] cmdArray;
            byte packetID = _sequentialTransactionID++;
            _bootloaderCmdInterface.GenReadMemoryCmd(packetID, offset, numBytes, out cmdArray);

            if (!SendCmdGetResp(cmdArray, packetID, out respPacket))
                return RetVals.FailToCommunicate;

            // Waits 50 ms before the status request, which uses its own transaction ID and carries
            // the read data.
            Thread.Sleep(50);

            if (GetStatus(out BootloaderStatus status) == RetVals.Success)
            {
                // Validate read data
                if (status.MemAddress != offset)
                {
                    return RetVals.Failure;
                }

                if (status.NumBytes != numBytes)
                {
                    return RetVals.Failure;
                }

                // Checksum of combined mem address, mem length and mem data
                List<byte> combinedData = new List<byte>();
                combinedData.AddRange(BitConverter.GetBytes(status.MemAddress));
                combinedData.AddRange(BitConverter.GetBytes(status.NumBytes));
                combinedData.AddRange(status.ReadData);

                ushort checksum = Checksums.Fletcher16.GenChecksum(combinedData.ToArray(), 0, (uint)combinedData.Count);

                if (status.Checksum != checksum)
                {
                    return RetVals.Failure;
                }

                // Copies only after every check passes, so on any failure the caller's buffer is
                // left unchanged.
                Array.Copy(status.ReadData, 0, data, 0, status.NumBytes);
            }
            else
            {
                return RetVals.FailToRead;
            }

            return RetVals.Success;
        }

        /// <summary>
        /// Any RetVals other than Success, such as BadData or Failure, becomes false.
        /// </summary>
        bool IMemAccess.ReadMemory(uint Address, ushort Length, byte[] Buffer)
        {
            return ReadMemory(Address, Length, Buffer) == RetVals.Success;
        }

        bool IMemAccess.WriteMemory(uint Address, ushort Length, byte[] Buffer)
        {
            return WriteMemory(Address, Length, Buffer) == RetVals.Success;
        }
    }
}
