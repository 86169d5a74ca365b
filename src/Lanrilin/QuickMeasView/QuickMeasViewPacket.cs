/*
 * Holds one decoded QuickMeasView packet and converts it to and from a flat byte layout with the
 * low byte first. The layout is type ID, X count and Y count at two bytes each, then X*Y two-byte
 * elements with X varying fastest, then ElementsAbsPeak as four bytes. That makes 10 + 2*X*Y bytes
 * in total. Unlike the stream frame the decoder reads, this layout has no ID bytes, checksum or
 * footer, and it stores the peak explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrilin.Common.Interfaces;
using Lanrilin.Interfaces;

namespace Lanrilin.QuickMeasView
{
    [Serializable]
    public class QuickMeasViewPacket : IDataPipeSerializable, IByteArray
    {
        public QuickMeasViewPacket()
        {
            PacketTypeID = 0;
            NumXElements = 0;
            NumYElements = 0;
            Elements = null;
            ElementsAbsPeak = 0;
        }

        #region IDataPipeSerializable Members

        /// <summary>
        /// Reports the runtime type's full name, so a subclass reports its own name.
        /// </summary>
        public string ObjectType { get { return GetType().FullName; } }

        #endregion

        #region IByteArray Members

        public bool FromByteArray(byte[] ByteArray)
        {
            Int32 ByteIndex = 0;

            // Six bytes are needed for the three counts before the element size can be checked.
            if (ByteArray.Length < 6)
            {
                return false;
            }

            //Extract TypeID
            PacketTypeID = ByteArray[ByteIndex++];
            PacketTypeID = (UInt16)(PacketTypeID | (UInt16)(ByteArray[ByteIndex++] << 8));

            //Extract Num X Elements
            NumXElements = ByteArray[ByteIndex++];
            NumXElements = (UInt16)(NumXElements | (UInt16)(ByteArray[ByteIndex++] << 8));

            NumYElements = ByteArray[ByteIndex++];
            NumYElements = (UInt16)(NumYElements | (UInt16)(ByteArray[ByteIndex++] << 8));

            // The length is checked in long against the header, the elements and the four peak
            // bytes, after the counts are set but before the element array is allocated. For X =
            // 2, Y = 1 that is 6 + 4 + 4 = 14 bytes.
            if ((long)ByteArray.Length < (long)ByteIndex + (long)NumXElements * (long)NumYElements * 2 + 4)
            {
                return false;
            }

            this.Elements = null;
            // If either count is zero, Elements is left null and no element bytes are read.
            if ((NumXElements * NumYElements) > 0) 
            {
                this.Elements = new Int16[NumXElements, NumYElements];
                for (int yIdx = 0; yIdx < NumYElements; yIdx++)
                {
                    for (int xIdx = 0; xIdx < NumXElements; xIdx++)
                    {
                        this.Elements[xIdx, yIdx] = ByteArray[ByteIndex++];
                        // The low byte comes first. The masked high byte is combined and the
                        // result cast back to Int16, so values above 0x7FFF come out negative.
                        this.Elements[xIdx, yIdx] = (Int16)(this.Elements[xIdx, yIdx] | ((Int16)ByteArray[ByteIndex++] << 8) & 0xFF00);
                    }
                }
            }

            ElementsAbsPeak = ByteArray[ByteIndex++];
            ElementsAbsPeak = ElementsAbsPeak | (ByteArray[ByteIndex++] << 8);
            ElementsAbsPeak = ElementsAbsPeak | (ByteArray[ByteIndex++] << 16);
            ElementsAbsPeak = ElementsAbsPeak | (ByteArray[ByteIndex++] << 24);

            // Returns true only when the input is exactly the expected length. Extra trailing
            // bytes make it return false even though all fields were read.
            return (ByteIndex == ByteArray.Length);
        }

        public void ToByteArray(out byte[] ByteArray)
        {
            List<byte> tempByteList = new List<byte>();

            //Type
            tempByteList.Add(((byte)(this.PacketTypeID & 0xFF)));
            tempByteList.Add(((byte)((this.PacketTypeID >> 8) & 0xFF)));

            //NumX
            tempByteList.Add(((byte)(this.NumXElements & 0xFF)));
            tempByteList.Add(((byte)((this.NumXElements >> 8) & 0xFF)));

            //NumY
            tempByteList.Add(((byte)(this.NumYElements & 0xFF)));
            tempByteList.Add(((byte)((this.NumYElements >> 8) & 0xFF)));

            // Elements must be at least NumX by NumY whenever both counts are nonzero, because it
            // is indexed without checks.
            for (int yIdx = 0; yIdx < this.NumYElements; yIdx++)
            {
                for (int xIdx = 0; xIdx < this.NumXElements; xIdx++)
                {
                    Int16 tempInt16 = this.Elements[xIdx, yIdx];
                    tempByteList.Add((byte)(tempInt16 & 0xFF));
                    tempByteList.Add((byte)((tempInt16 >> 8) & 0xFF));
                }
            }

            tempByteList.Add((byte)(this.ElementsAbsPeak & 0xFF));
            tempByteList.Add((byte)((this.ElementsAbsPeak >> 8) & 0xFF));
            tempByteList.Add((byte)((this.ElementsAbsPeak >> 16) & 0xFF));
            tempByteList.Add((byte)((this.ElementsAbsPeak >> 24) & 0xFF));

            ByteArray = tempByteList.ToArray();
        }

        #endregion

        public UInt16 PacketTypeID;
        public UInt16 NumXElements;
        public UInt16 NumYElements;
        public Int16[,] Elements;
        public Int32 ElementsAbsPeak;
    }
}
