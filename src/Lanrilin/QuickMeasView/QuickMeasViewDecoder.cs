/*
 * Rebuilds QuickMeasView packets from a byte stream one byte at a time, and offers a wrapper that
 * feeds an IByteIO link into that decoder and raises an event per packet. The decoder is a
 * two-state machine. It first collects a 12-byte header: four ID bytes, then type ID, X count, Y
 * count and a Fletcher-16 checksum, each low byte first. It then allocates a buffer for the X*Y
 * 16-bit elements plus a four-byte footer and fills it. A footer match yields a new
 * QuickMeasViewPacket with its elements and absolute peak, while any mismatch reports SyncError
 * and restarts the header search. Decoder state lives in instance fields, so each byte stream
 * needs its own decoder.
 */
using System;

namespace Lanrilin.QuickMeasView
{
    public class QuickMeasViewDecoder
    {
        /// <summary>
        /// Drops any partly received packet and goes back to searching for a header.
        /// </summary>
        public void ResetDecoder()
        {
            ByteIndex = 0;
            StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;
        }
        /// <summary>
        /// Returns DecodeInProgress for most bytes. QMVPacketValid, with QMVPacket set, comes only
        /// on the byte that completes a packet. SyncError, with QMVPacket null, comes when a check
        /// fails.
        /// </summary>
        public QMVDecoderRetVals DecodeStream(byte StreamByte, out QuickMeasViewPacket QMVPacket)
        {
            QMVDecoderRetVals RetVal = QMVDecoderRetVals.DecodeInProgress;
            QMVPacket = null;

            switch (StateVar)
            {
                case QMVDecoderStates.STATE__AQUIRING_HEADER_QMV:
                    {
                        // Header bytes are stored at their own position, so the checksum and
                        // fields can be read back from fixed offsets.
                        ReceiveByteArray[ByteIndex] = StreamByte;
                        switch (ByteIndex)
                        {
                            //Check for QMV Header ID
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                                // A byte that does not match the expected ID byte sends the
                                // decoder back to position 0 and is itself discarded.
                                if (StreamByte != QuickMeasViewHeaderID[ByteIndex])
                                {
                                    RetVal = QMVDecoderRetVals.SyncError;
                                    ByteIndex = 0;
                                    StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;
                                }
                                else
                                {
                                    ByteIndex++;
                                }
                                break;

                            //Save TypeID NumX NumY
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                            case 10:
                                ByteIndex++;
                                break;

                            //check checksum
                            case 11:
                                // Bytes 10 and 11 hold the checksum, low byte first. It is
                                // compared with Checksums.Fletcher16.GenChecksum called on the
                                // header buffer with arguments 0 and 10.
                                Checksum = ReceiveByteArray[11];
                                Checksum = (UInt16)(Checksum << 8);
                                Checksum = (UInt16)(Checksum | ((UInt16)ReceiveByteArray[10]));
                                if (Checksum != Checksums.Fletcher16.GenChecksum(ReceiveByteArray, 0, 10))
                                {
                                    RetVal = QMVDecoderRetVals.SyncError;
                                    ByteIndex = 0;
                                    StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;
                                }
                                else
                                {
                                    tempQMVPacket = new QuickMeasViewPacket();
                                    // Type ID, X count and Y count are byte pairs, low byte first,
                                    // at offsets 4-5, 6-7 and 8-9.
                                    tempQMVPacket.PacketTypeID = ReceiveByteArray[5];
                                    tempQMVPacket.PacketTypeID = (UInt16)(tempQMVPacket.PacketTypeID << 8);
                                    tempQMVPacket.PacketTypeID = (UInt16)(tempQMVPacket.PacketTypeID | ((UInt16)ReceiveByteArray[4]));

                                    tempQMVPacket.NumXElements = (UInt16)ReceiveByteArray[7];
                                    tempQMVPacket.NumXElements = (UInt16)(tempQMVPacket.NumXElements << 8);
                                    tempQMVPacket.NumXElements = (UInt16)(tempQMVPacket.NumXElements | ((UInt16)ReceiveByteArray[6]));

                                    tempQMVPacket.NumYElements = (UInt16)ReceiveByteArray[9];
                                    tempQMVPacket.NumYElements = (UInt16)(tempQMVPacket.NumYElements << 8);
                                    tempQMVPacket.NumYElements = (UInt16)(tempQMVPacket.NumYElements | ((UInt16)ReceiveByteArray[8]));

                                    //Prestage Byte Array
                                    //2 Bytes per X-Y Element
                                    //4 Bytes for Footer
                                    long elementByteCount = (long)tempQMVPacket.NumXElements * (long)tempQMVPacket.NumYElements * 2 + 4;
                                    // The size is worked out in long so large counts cannot
                                    // overflow. For example, X = Y = 40000 gives 3,200,000,004
                                    // bytes, which is above int.MaxValue, so the header is
                                    // rejected. X = 2, Y = 3 gives 2*3*2 + 4 = 16 bytes.
                                    if (elementByteCount > int.MaxValue)
                                    {
                                        RetVal = QMVDecoderRetVals.SyncError;
                                        ByteIndex = 0;
                                        StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;
                                    }
                                    else
                                    {
                                        TempByteArray = new Byte[(int)elementByteCount];


                                        // ByteIndex now counts into TempByteArray, and
                                        // tempQMVPacket holds the header fields until the footer
                                        // is checked.
                                        StateVar = QMVDecoderStates.STATE__AQUIRING_ELEMENTS_QMV;
                                        ByteIndex = 0;
                                    }
                                }
                                break;
                            default:
                                ByteIndex = 0;
                                break;

                        }
                    }
                    break;

                case QMVDecoderStates.STATE__AQUIRING_ELEMENTS_QMV:
                    TempByteArray[ByteIndex] = StreamByte;
                    ByteIndex++;
                    // If X or Y is zero, the buffer holds only the four footer bytes.
                    if (ByteIndex >= TempByteArray.Length)
                    {
                        if ((TempByteArray[TempByteArray.Length - 4] != QuickMeasViewFooterID[0]) ||
                            (TempByteArray[TempByteArray.Length - 3] != QuickMeasViewFooterID[1]) ||
                            (TempByteArray[TempByteArray.Length - 2] != QuickMeasViewFooterID[2]) ||
                            (TempByteArray[TempByteArray.Length - 1] != QuickMeasViewFooterID[3]))
                        {
                            RetVal = QMVDecoderRetVals.SyncError;
                            ByteIndex = 0;
                            StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;
                        }
                        else
                        {
                            // Elements are read row by row with X varying fastest, each as a
                            // 16-bit value low byte first. So the first two bytes are element
                            // [0,0] and the next two are [1,0].
                            tempQMVPacket.Elements = new Int16[tempQMVPacket.NumXElements, tempQMVPacket.NumYElements];
                            ByteIndex = 0;
                            tempQMVPacket.ElementsAbsPeak = 0;

                            for (int yIdx = 0; yIdx < tempQMVPacket.NumYElements; yIdx++)
                            {
                                for (int xIdx = 0; xIdx < tempQMVPacket.NumXElements; xIdx++)
                                {
                                    UInt16 tempVal = TempByteArray[ByteIndex + 1];
                                    tempVal = (UInt16)(tempVal << 8);
                                    tempVal = (UInt16)(tempVal | ((UInt16)TempByteArray[ByteIndex]));
                                    tempQMVPacket.Elements[xIdx, yIdx] = (Int16)(tempVal);
                                    // ElementsAbsPeak is the largest absolute element value. It is
                                    // computed in int so -32768 becomes 32768 without overflow,
                                    // and it stays 0 for an empty packet.
                                    if (Math.Abs((int)tempQMVPacket.Elements[xIdx, yIdx]) > tempQMVPacket.ElementsAbsPeak)
                                        tempQMVPacket.ElementsAbsPeak = Math.Abs((int)tempQMVPacket.Elements[xIdx, yIdx]);
                                    ByteIndex += 2;
                                }
                            }
                            // A new packet object is created for each header that passes its
                            // checksum, so handing this one out does not expose it to later
                            // decoding.
                            QMVPacket = tempQMVPacket;
                            RetVal = QMVDecoderRetVals.QMVPacketValid;
                            ByteIndex = 0;
                            StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;


                        }
                    }
                    break;
            }
            return RetVal;
        }

        private enum QMVDecoderStates
        {
            STATE__AQUIRING_HEADER_QMV = 0,
            STATE__AQUIRING_ELEMENTS_QMV
        }

        /// <summary>
        /// Counts header bytes in the first state and element bytes in the second.
        /// </summary>
        private int ByteIndex = 0;
        private byte[] TempByteArray = null;
        private byte[] QuickMeasViewHeaderID = { 0x72, 0xdb, 0x55, 0xaa };
        private byte[] QuickMeasViewFooterID = { 0x61, 0xca, 0x66, 0xbb };
        /// <summary>
        /// Only the first 12 bytes of this header buffer are used.
        /// </summary>
        private byte[] ReceiveByteArray = new byte[2 * 10];
        private UInt16 Checksum = 0;
        private QMVDecoderStates StateVar = QMVDecoderStates.STATE__AQUIRING_HEADER_QMV;
        private QuickMeasViewPacket tempQMVPacket = null;

    }

    /// <summary>
    /// Stand-alone wrapper that decodes QuickMeasView packets from an IByteIO link without the
    /// AnyMeas command handling.
    /// </summary>
    public class QuickMeasViewDecoder_ByteIO
    {
        private Interfaces.IByteIO byteIO;

        public UInt16 QMVChannelRangeMinimum { get; set; }
        public UInt16 QMVChannelRangeMaximum { get; set; }

        /// <summary>
        /// The empty default delegate lets the event be raised without a null check.
        /// </summary>
        public event Action<QuickMeasViewPacket> OnQMVPacket = delegate { };

        private QuickMeasViewDecoder QMVDecoder = new QuickMeasViewDecoder();
        private QMVDecoderRetVals QMVRetVal = QMVDecoderRetVals.SyncError;
        private QuickMeasViewPacket QMVPacket;

        public QuickMeasViewDecoder_ByteIO(Interfaces.IByteIO byteIO)
        {
            QMVChannelRangeMinimum = 0;
            QMVChannelRangeMaximum = UInt16.MaxValue;
            this.byteIO = byteIO;
            byteIO.onBytesReceived += ByteIO_onBytesReceived;
        }

        ~QuickMeasViewDecoder_ByteIO()
        {
            if (this.byteIO != null)
                this.byteIO.onBytesReceived -= ByteIO_onBytesReceived;
        }

        #region App Methods

        #region QMV Packet Decode
        private void ByteIO_onBytesReceived(byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                QMVRetVal = this.QMVDecoder.DecodeStream(b, out QMVPacket);
                // Only valid packets whose PacketTypeID is within the inclusive range are raised;
                // the defaults 0 to UInt16.MaxValue pass all of them.
                if ((QMVRetVal == QMVDecoderRetVals.QMVPacketValid)&&
                    ((QMVPacket.PacketTypeID>=this.QMVChannelRangeMinimum)&&
                    (QMVPacket.PacketTypeID <= this.QMVChannelRangeMaximum)))
                {
                    this.OnQMVPacket(QMVPacket);
                }
            }
        }
        #endregion

        #endregion
    }
}
