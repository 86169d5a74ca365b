/*
 * Builds the byte frames for the AnyMeas command set. Each Gen method fills a CmdRespPacket with a
 * transaction ID, a command code from Commands and an optional payload. It then passes the packet
 * to the inherited CmdToByteArray and returns that call's boolean result and output array
 * unchanged. Array commands put the array type byte first and the 16-bit index low byte first
 * after it. Write commands then add the payload produced by the object's own ToByteArray.
 */
using Lanrilin.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrilin.AnyMeas
{
    public class AnyMeasCmdInterface : CmdInterface
    {
        /// <summary>
        /// These are the byte values sent in CmdResp. The unnamed members count up from 0, so
        /// ReadInterfaceInfo is 0 and WriteArray is 7, and reordering them changes the codes on the
        /// wire.
        /// </summary>
        internal enum Commands : byte
        {
            ReadInterfaceInfo,
            WriteInterfaceInfo,
            StartAnyMeas,
            StopAnyMeas,
            SaveAnyMeasState,
            RestoreAnyMeasState,
            ReadArray,
            WriteArray,
            Invalid = 0xff,
        }

        /// <summary>
        /// Codes a device returns in CmdResp of a reply; AnyMeasInterface_ByteIO treats only
        /// Success (0) as a completed command.
        /// </summary>
        public enum Responses : byte
        {
            Success,
            ChecksumError,
            InvalidOperand,
            NoStorage,
            StorageEmpty,
            StorageError
        }

        /// <summary>
        /// Fixed four-byte markers for this command set, held in static arrays and shared by every
        /// instance.
        /// </summary>
        internal static byte[] AnyMeasHeaderID = { 0x53, 0xBD, 0x28, 0xBB };
        internal static byte[] AnyMeasFooterID = { 0x6a, 0x9c, 0x76, 0x56 };

        /// <summary>
        /// The setter is empty, so assignments are ignored and the getter always returns the static
        /// AnyMeas header.
        /// </summary>
        public override byte[] HeaderID
        {
            get { return AnyMeasHeaderID; }
            set { }
        }

        /// <summary>
        /// As with HeaderID, assignments are ignored and the static AnyMeas footer is always
        /// returned.
        /// </summary>
        public override byte[] FooterID
        {
            get { return AnyMeasFooterID; }
            set { }
        }

        public bool GenReadInterfaceInfoCmd(byte TransactionIDIn, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket()
            {
                TransactionID = TransactionIDIn,
                CmdResp = (Byte)Commands.ReadInterfaceInfo,
                NumDataBytes = 0,
                Data = null
            };

            return this.CmdToByteArray(reqPkt, out ByteArray);


        }

        /// <summary>
        /// The payload is exactly the serialized interface info, and NumDataBytes is taken from its
        /// length so the two agree.
        /// </summary>
        public bool GenWriteInterfaceInfoCmd(byte TransactionIDIn, AnyMeasInterfaceInfo InterfaceInfo, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket();
            List<byte> dataByteList = new List<byte>();

            byte[] tempByteArray;
            InterfaceInfo.ToByteArray(out tempByteArray);
            dataByteList.AddRange(tempByteArray);

            reqPkt.TransactionID = TransactionIDIn;
            reqPkt.CmdResp = (Byte)Commands.WriteInterfaceInfo;
            reqPkt.Data = dataByteList.ToArray();
            reqPkt.NumDataBytes = (UInt16)reqPkt.Data.Length;

            return this.CmdToByteArray(reqPkt, out ByteArray);
        }

        public bool GenStartAnyMeasCmd(byte TransactionID, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket();
            reqPkt.TransactionID = TransactionID;
            reqPkt.CmdResp = (Byte)Commands.StartAnyMeas;
            reqPkt.Data = null;
            reqPkt.NumDataBytes = 0;

            return this.CmdToByteArray(reqPkt, out ByteArray);
        }

        public bool GenStopAnyMeasCmd(byte TransactionID, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket();
            reqPkt.TransactionID = TransactionID;
            reqPkt.CmdResp = (Byte)Commands.StopAnyMeas;
            reqPkt.Data = null;
            reqPkt.NumDataBytes = 0;

            return this.CmdToByteArray(reqPkt, out ByteArray);
        }

        public bool GenSaveAnyMeasStateCmd(byte TransactionIDIn, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket();
            reqPkt.TransactionID = TransactionIDIn;
            reqPkt.CmdResp = (Byte)Commands.SaveAnyMeasState;
            reqPkt.Data = null;
            reqPkt.NumDataBytes = 0;

            return this.CmdToByteArray(reqPkt, out ByteArray);

        }

        public bool GenRestoreAnyMeasStateCmd(byte TransactionIDIn, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket();
            reqPkt.TransactionID = TransactionIDIn;
            reqPkt.CmdResp = (Byte)Commands.RestoreAnyMeasState;
            reqPkt.Data = null;
            reqPkt.NumDataBytes = 0;

            return this.CmdToByteArray(reqPkt, out ByteArray);
        }

        /// <summary>
        /// The payload is three bytes: array type, then the index low byte and high byte. For
        /// example, index 0x0102 gives 0x02, 0x01.
        /// </summary>
        public bool GenReadAnyMeasArrayCmd(byte transactionIDIn, AnyMeasArrayTypes arrayType,
                                           UInt16 indexInArray, out byte[] byteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket()
            {
                TransactionID = transactionIDIn,
                CmdResp = (Byte)Commands.ReadArray,
                NumDataBytes = 3,
                Data = new byte[] { (Byte)arrayType, ((Byte)(indexInArray & 0xff)), ((Byte)((indexInArray >> 8) & 0xff))}
            };

            return this.CmdToByteArray(reqPkt, out byteArray);
        }

        /// <summary>
        /// The payload is the same three-byte type and index prefix as a read, followed by the
        /// bytes from arrayData.ToByteArray; the ref parameter is only read here.
        /// </summary>
        public bool GenWriteAnyMeasArrayCmd(byte transactionID,
                                            AnyMeasArrayTypes arrayType, UInt16 indexInArray,
                                            ref AnyMeasType arrayData, out byte[] ByteArray)
        {
            CmdRespPacket reqPkt = new CmdRespPacket();
            List<byte> dataByteList = new List<byte>();
            dataByteList.Add((Byte)arrayType);
            dataByteList.AddRange(new byte[] { ((Byte)(indexInArray & 0xff)), ((Byte)((indexInArray >> 8) & 0xff)) });

            byte[] tempByteArray;
            arrayData.ToByteArray(out tempByteArray);
            dataByteList.AddRange(tempByteArray);

            reqPkt.TransactionID = transactionID;
            reqPkt.CmdResp = (Byte)Commands.WriteArray;
            reqPkt.Data = dataByteList.ToArray();
            reqPkt.NumDataBytes = (UInt16)(reqPkt.Data.Length);

            return this.CmdToByteArray(reqPkt, out ByteArray);
        }
    }
}
