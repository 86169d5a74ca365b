/*
 * Builds the byte form of each bootloader command. Every Gen*Cmd method fills a CmdRespPacket with
 * the caller's transaction ID, a code from Commands, the payload length and a payload whose
 * multi-byte fields are packed least significant byte first. It then passes the packet to the
 * inherited CmdToByteArray, which produces the output array and the bool the method returns. The
 * methods share no state except the two static marker arrays, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lanrilin.Common;

namespace Lanrilin.Bootloader
{
    public class BoraxBootloaderCmdInterface : CmdInterface
    {
        /// <summary>
        /// HeaderID and FooterID return these same static array objects, so a caller that changes
        /// the returned array changes the markers for every instance.
        /// </summary>
        internal static byte[] BoraxBootloaderHeaderID = { 0x61, 0x29, 0x5F, 0xA8 };
        internal static byte[] BoraxBootloaderFooterID = { 0x59, 0xAA, 0x07, 0xB3 };

        /// <summary>
        /// The setters discard the assigned value, so these markers stay fixed whatever a caller or
        /// the base class assigns.
        /// </summary>
        public override byte[] HeaderID { get => BoraxBootloaderHeaderID; set { } }
        public override byte[] FooterID { get => BoraxBootloaderFooterID; set { } }

        /// <summary>
        /// Each code is written into CmdResp of an outgoing packet; the byte base type lets the
        /// cast keep the value as is.
        /// </summary>
        internal enum Commands : byte
        {
            WRITE = 0x00,
            FLUSH = 0x01,
            VALIDATE = 0x02,
            RESET = 0x03,
            FORMAT_IMAGE = 0x04,
            FORMAT_REGION = 0x05,
            INVOKE_BL = 0x06,
            WRITE_MEM = 0x07,
            READ_MEM = 0x08,
            GET_STATUS = 0x09,
        }

        /// <summary>
        /// These are the codes a response carries in CmdResp; the ByteIO wrapper compares against
        /// them to decide success or which error to log.
        /// </summary>
        public enum Responses : byte
        {
            SUCCESS = 0x00,
            CHECKSUM_ERROR = 0x01,
            INVALID_OPERAND = 0x02,
            FAILURE = 0x03
        }

        /// <summary>
        /// Payload is a 4-byte offset, the 4-byte writeData length, then writeData itself. For
        /// example, offset 0x1234 with 3 data bytes gives 34 12 00 00 03 00 00 00 followed by the 3
        /// bytes, so NumDataBytes is 11. A null writeData throws at writeData.Length.
        /// </summary>
        public bool GenWriteCmd(byte transactionID, uint offset, byte[] writeData, out byte[] byteArray)
        {
            byteArray = null;
            List<byte> cmdData = new List<byte>();
            cmdData.Add((byte)(offset >> 0));
            cmdData.Add((byte)(offset >> 8));
            cmdData.Add((byte)(offset >> 16));
            cmdData.Add((byte)(offset >> 24));
            cmdData.Add((byte)(writeData.Length >> 0)); // add LSB
            cmdData.Add((byte)(writeData.Length >> 8));
            cmdData.Add((byte)(writeData.Length >> 16));
            cmdData.Add((byte)(writeData.Length >> 24)); // add MSB
            cmdData.AddRange(writeData);
            // NumDataBytes is a ushort, so the count matches the payload only while 8 +
            // writeData.Length stays within 65535.
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.WRITE,
                NumDataBytes = (ushort)cmdData.Count,
                Data = cmdData.ToArray()
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// No payload: NumDataBytes 0 marks the packet as command-only, and Data is not set.
        /// </summary>
        public bool GenFlushCmd(byte transactionID, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.FLUSH,
                NumDataBytes = 0
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// The numeric value of validationType, cast to one byte, is the whole payload.
        /// </summary>
        public bool GenValidateCmd(byte transactionID, Lanrilin.Interfaces.ValidationType validationType, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.VALIDATE,
                NumDataBytes = 1,
                Data = new byte[] { (byte)validationType }
            };

            return CmdToByteArray(packet, out byteArray);
        }

        public bool GenResetCmd(byte transactionID, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.RESET,
                NumDataBytes = 0
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// Payload order is layout, region count, entry point (4 bytes), HID descriptor address (2
        /// bytes), I2C address, report ID; for example entryPoint 0x08004000 becomes 00 40 00 08.
        /// </summary>
        public bool GenFormatImageCmd(byte transactionID, Interfaces.ImageLayouts imageType, byte numRegions, uint entryPoint,
            ushort hidDescriptorAddress, byte i2cAddress, byte reportID, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.FORMAT_IMAGE,
                NumDataBytes = 10,
                Data = new byte[] {(byte)imageType,
                                   numRegions,
                                   (byte)(entryPoint >> 0),
                                   (byte)(entryPoint >> 8),
                                   (byte)(entryPoint >> 16),
                                   (byte)(entryPoint >> 24),
                                   (byte)(hidDescriptorAddress >> 0),
                                   (byte)(hidDescriptorAddress >> 8),
                                   i2cAddress,
                                   reportID}
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// Payload is the region number followed by offset, size and checksum, 4 bytes each with
        /// the LSB first, 13 bytes in all.
        /// </summary>
        public bool GenFormatRegionCmd(byte transactionID, byte regionNumber, uint regionOffset, uint regionSize,
            uint regionChecksum, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.FORMAT_REGION,
                NumDataBytes = 13,
                Data = new byte[] {regionNumber,
                                   (byte)(regionOffset >> 0),
                                   (byte)(regionOffset >> 8),
                                   (byte)(regionOffset >> 16),
                                   (byte)(regionOffset >> 24),
                                    (byte)(regionSize >> 0),
                                    (byte)(regionSize >> 8),
                                    (byte)(regionSize >> 16),
                                    (byte)(regionSize >> 24),
                                    (byte)(regionChecksum >> 0),
                                    (byte)(regionChecksum >> 8),
                                    (byte)(regionChecksum >> 16),
                                    (byte)(regionChecksum >> 24)}
            };

            return CmdToByteArray(packet, out byteArray);
        }

        public bool GenInvokeBootloaderCmd(byte transactionID, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.INVOKE_BL,
                NumDataBytes = 0
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// Payload is the 4-byte offset, the 2-byte numBytes, then all of data; numBytes is sent as
        /// given and is not compared with data.Length. For example, offset 0x20000010 with numBytes
        /// 4 starts 10 00 00 20 04 00.
        /// </summary>
        public bool GenWriteMemoryCmd(byte transactionID, uint offset, ushort numBytes, byte[] data, out byte[] byteArray)
        {
            byteArray = null;
            // The range check runs before anything is built, so an oversized request throws
            // instead of returning false.
            if (numBytes > 521)
                throw new ArgumentOutOfRangeException(nameof(numBytes), "Cannot exceed 521.");
            List<byte> cmdData = new List<byte>() {
                (byte)offset,
                (byte)(offset >> 8) ,
                (byte)(offset >> 16) ,
                (byte)(offset >> 24) ,
                (byte)numBytes ,
                (byte)(numBytes >> 8) ,
            };
            cmdData.AddRange(data);
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.WRITE_MEM,
                NumDataBytes = (ushort)cmdData.Count,
                Data = cmdData.ToArray()
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// Same 6-byte offset and length header as the memory write but with no data, so
        /// NumDataBytes is always 6; numBytes is not range checked here.
        /// </summary>
        public bool GenReadMemoryCmd(byte transactionID, uint offset, ushort numBytes, out byte[] byteArray)
        {
            byteArray = null;
            List<byte> cmdData = new List<byte>() {
                (byte)offset,
                (byte)(offset >> 8) ,
                (byte)(offset >> 16) ,
                (byte)(offset >> 24) ,
                (byte)numBytes ,
                (byte)(numBytes >> 8) ,
            };
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.READ_MEM,
                NumDataBytes = (ushort)cmdData.Count,
                Data = cmdData.ToArray()
            };

            return CmdToByteArray(packet, out byteArray);
        }

        /// <summary>
        /// No payload; the reply's Data holds the status fields that the caller parses.
        /// </summary>
        public bool GenGetStatusCmd(byte transactionID, out byte[] byteArray)
        {
            byteArray = null;
            CmdRespPacket packet = new CmdRespPacket
            {
                TransactionID = transactionID,
                CmdResp = (byte)Commands.GET_STATUS,
                NumDataBytes = 0
            };

            return CmdToByteArray(packet, out byteArray);
        }
    }
}
