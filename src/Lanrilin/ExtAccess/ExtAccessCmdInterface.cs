/*
 * Builds framed read and write request packets for the external access link, marked with its own
 * fixed four-byte header and footer. ExtAccessByteIO calls GenReadCmd or GenWriteCmd with its
 * current transaction number and sends the result. CmdToByteArray in the base class does the
 * framing, and the inherited decoder parses replies.
 */
using System.Collections.Generic;
using System;

using Lanrilin.Common;

/*
 * This Command Interface uses a different Header and Footer than QMV 
 *  This class is used by the ExtAccessByteIO class and matching firmware needed
 */
namespace Lanrilin.ExtAccess
{
    public class ExtAccessCmdInterface: CmdInterface
    {
        internal static byte[] ExtAccessHeaderID = { 0xA7, 0x76, 0xBA, 0xE2 };
        /// <summary>
        /// The setter is empty, so assigning HeaderID or FooterID has no effect and the fixed
        /// markers are always used.
        /// </summary>
        public override byte[] HeaderID { get { return ExtAccessHeaderID; } set { } }

        internal static byte[] ExtAccessFooterID = { 0x7A, 0x67, 0xAB, 0x2E };
        public override byte[] FooterID { get { return ExtAccessFooterID; } set { } }

        internal enum Commands : byte
        {
            Read,
            Write,
            Invalid = 0xFF
        };

        /// <summary>
        /// Success is 0, matching ExtAccessByteIO, which treats any nonzero CmdResp in a reply as
        /// failure.
        /// </summary>
        public enum Responses : byte
        {
            Success,
            ChecksumError,
            InvalidOperand
        };

        /// <summary>
        /// The payload is the 4-byte address followed by the 2-byte count, 6 bytes in all.
        /// BitConverter writes both in host byte order, so on a little-endian PC address 0x20150800
        /// goes out as 00 08 15 20.
        /// </summary>
        public bool GenReadCmd(byte TransactionID, uint Address, UInt16 NumBytes, out byte[] ByteArray)
        {
            CmdRespPacket txCmdPacket = new CmdRespPacket();
            List<byte> cmdBytes = new List<byte>();   
            
            cmdBytes.AddRange(BitConverter.GetBytes(Address));
            cmdBytes.AddRange(BitConverter.GetBytes(NumBytes));

            txCmdPacket.TransactionID = TransactionID;
            txCmdPacket.CmdResp = (byte)Commands.Read;
            txCmdPacket.Data = cmdBytes.ToArray();
            txCmdPacket.NumDataBytes = (UInt16)txCmdPacket.Data.Length;

            return CmdToByteArray(txCmdPacket, out ByteArray);
        }

        /// <summary>
        /// The payload is the address, a 2-byte length and then the data, so a 3-byte write carries
        /// 9 payload bytes.
        /// </summary>
        public bool GenWriteCmd(byte TransactionID, uint Address, byte[] Data, out byte[] ByteArray)
        {
            CmdRespPacket txCmdPacket = new CmdRespPacket();
            List<byte> cmdBytes = new List<byte>();

            cmdBytes.AddRange(BitConverter.GetBytes(Address));
            // The length comes from Data.Length; WriteMemory passes only the Length bytes it is
            // asked to write.
            cmdBytes.AddRange(BitConverter.GetBytes((ushort)Data.Length));
            cmdBytes.AddRange(Data);

            txCmdPacket.TransactionID = TransactionID;
            txCmdPacket.CmdResp = (byte)Commands.Write;
            txCmdPacket.Data = cmdBytes.ToArray();
            txCmdPacket.NumDataBytes = (UInt16)txCmdPacket.Data.Length;

            return CmdToByteArray(txCmdPacket, out ByteArray);
        }
    }
}
