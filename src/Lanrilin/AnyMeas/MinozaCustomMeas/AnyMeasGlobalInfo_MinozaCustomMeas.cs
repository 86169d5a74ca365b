/*
 * Maps a set of global settings to and from a fixed seven-byte array. FromByteArray reads the
 * bytes in order into the properties, and returns false without setting any of them when the array
 * is null or not exactly seven long. ToByteArray writes the same layout back, so the two methods
 * must stay in step when a field is added or moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.MinozaCustomMeas
{
    public class AnyMeasGlobalInfo_MinozaCustomMeas : AnyMeasType
    {
        #region Public Interface
        #region Element Properties

        public bool Enable { get; set; } = true;

        public ushort FrameMillis { get; set; } = 10;

        public bool Persist { get; set; } = false;

        public bool Restore { get; set; } = false;

        public bool POR_Enable { get; set; } = true;

        public bool LowPowerMode { get; set; } = false;

        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.MinozaCustomMeas_GlobalInfo; } }


        public override bool FromByteArray(byte[] ByteArray)
        {
            if (ByteArray == null || ByteArray.Length != 7)
            {
                System.Diagnostics.Debug.WriteLine("ByteArray was null or not the correct length!");
                return false;

            }

            int i = 0;

            // Any nonzero byte reads as true, but ToByteArray writes back only 1 or 0.
            Enable = ByteArray[i++] == 0 ? false : true;
            // FrameMillis is little-endian: bytes 0x0A, 0x00 give 10. The left i++ runs first, so
            // the low byte comes from index 1.
            FrameMillis = (ushort)(ByteArray[i++] | ByteArray[i++] << 8);
            Persist = ByteArray[i++] == 0 ? false : true;
            Restore = ByteArray[i++] == 0 ? false : true;
            POR_Enable = ByteArray[i++] == 0 ? false : true;
            LowPowerMode = ByteArray[i++] == 0 ? false : true;

            return true;

        }


        public override void ToByteArray(out byte[] ByteArray)
        {
            List<byte> ba = new List<byte>();

            ba.Add((byte)(Enable ? 1 : 0));
            // Low byte first, matching the read order in FromByteArray.
            ba.Add((byte)(FrameMillis & 0xFF));
            ba.Add((byte)((FrameMillis & 0xFF00) >> 8));
            ba.Add((byte)(Persist ? 1 : 0));
            ba.Add((byte)(Restore ? 1 : 0));
            ba.Add((byte)(POR_Enable ? 1 : 0));
            ba.Add((byte)(LowPowerMode ? 1 : 0));

            ByteArray = ba.ToArray();

        }


        #endregion
    }
}
