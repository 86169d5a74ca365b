using System;
using System.Collections.Generic;
using Lanrilin.Checksums;

namespace Lanrilin.Common
{
    /// <summary>
    /// Command / response framing shared by the AnyMeas, ExtAccess and bootloader protocols:
    /// [HeaderID 4][TransactionID][CmdResp][NumDataBytes u16 LE][Data][Fletcher16 u16 LE][FooterID 4].
    /// The checksum covers TransactionID through the end of Data. Derived classes set only the
    /// header and footer IDs.
    /// </summary>
    public abstract class CmdInterface
    {
        /// <summary>
        /// One command or response.
        /// </summary>
        public class CmdRespPacket
        {
            public byte TransactionID;
            public byte CmdResp;
            public UInt16 NumDataBytes;
            public byte[] Data;
        }

        /// <summary>
        /// Result of feeding one byte to ByteStreamToReponse.
        /// </summary>
        public enum DecoderRetVals
        {
            DecodeInProgress,
            SyncError,
            ChecksumError,
            PacketValid
        }

        public abstract byte[] HeaderID { get; set; }
        public abstract byte[] FooterID { get; set; }

        private const int HeaderLength = 8;
        private readonly List<byte> _rxBytes = new List<byte>();

        /// <summary>
        /// Frames a packet; NumDataBytes gives the number of Data bytes sent.
        /// </summary>
        public bool CmdToByteArray(CmdRespPacket packet, out byte[] byteArray)
        {
            byteArray = null;
            int numData = packet.NumDataBytes;
            if (numData > 0 && (packet.Data == null || packet.Data.Length < numData))
                return false;

            List<byte> bytes = new List<byte>(HeaderID);
            bytes.Add(packet.TransactionID);
            bytes.Add(packet.CmdResp);
            bytes.Add((byte)numData);
            bytes.Add((byte)(numData >> 8));
            for (int i = 0; i < numData; i++)
                bytes.Add(packet.Data[i]);
            UInt16 checksum = Fletcher16.GenChecksum(bytes.ToArray(), 4, (UInt32)(4 + numData));
            bytes.Add((byte)checksum);
            bytes.Add((byte)(checksum >> 8));
            bytes.AddRange(FooterID);
            byteArray = bytes.ToArray();
            return true;
        }

        /// <summary>
        /// Takes the stream one byte at a time; packet is set when PacketValid is returned.
        /// A header mismatch, bad checksum or bad footer drops the bytes gathered so far.
        /// </summary>
        public DecoderRetVals ByteStreamToReponse(byte streamByte, out CmdRespPacket packet)
        {
            packet = null;
            int index = _rxBytes.Count;
            _rxBytes.Add(streamByte);

            if (index < 4)
            {
                if (streamByte == HeaderID[index])
                    return DecoderRetVals.DecodeInProgress;
                _rxBytes.Clear();
                if (streamByte == HeaderID[0])
                    _rxBytes.Add(streamByte);
                return DecoderRetVals.SyncError;
            }

            if (index < HeaderLength)
                return DecoderRetVals.DecodeInProgress;

            int numData = _rxBytes[6] | (_rxBytes[7] << 8);
            int total = HeaderLength + numData + 2 + 4;
            if (_rxBytes.Count < total)
                return DecoderRetVals.DecodeInProgress;

            byte[] frame = _rxBytes.ToArray();
            _rxBytes.Clear();

            UInt16 checksum = (UInt16)(frame[HeaderLength + numData] | (frame[HeaderLength + numData + 1] << 8));
            if (checksum != Fletcher16.GenChecksum(frame, 4, (UInt32)(4 + numData)))
                return DecoderRetVals.ChecksumError;

            for (int i = 0; i < 4; i++)
            {
                if (frame[total - 4 + i] != FooterID[i])
                    return DecoderRetVals.SyncError;
            }

            packet = new CmdRespPacket
            {
                TransactionID = frame[4],
                CmdResp = frame[5],
                NumDataBytes = (UInt16)numData,
                Data = new byte[numData]
            };
            Array.Copy(frame, HeaderLength, packet.Data, 0, numData);
            return DecoderRetVals.PacketValid;
        }
    }
}
