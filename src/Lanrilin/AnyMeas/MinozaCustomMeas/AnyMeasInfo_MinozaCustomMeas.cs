using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.MinozaCustomMeas
{
    /// <summary>
    /// Twenty-five-byte measurement record: control byte (bit 7 enable, low bits group index), 16
    /// electrode states packed two per byte, gain, sign-magnitude global offset, channel offset
    /// multiplier, 16 channel offsets packed two per byte as 4-bit sign-magnitude, toggle
    /// frequency, aperture length, waveform, then the 16-bit ADC mask LSB first. The table values
    /// are indices into the system data tables.
    /// </summary>
    public class AnyMeasInfo_MinozaCustomMeas : AnyMeasType
    {
        #region Public Interface
        #region Element Properties

        public bool Enable { get; set; } = true;

        public byte GroupIndex { get; set; }

        public byte[] ElectrodeStates { get; set; } = new byte[16];

        public byte GlobalGain { get; set; }

        public sbyte GlobalOffset { get; set; }

        public byte ChannelOffsetMultiplier { get; set; }

        public sbyte[] ChannelOffsets { get; set; } = new sbyte[16];

        public byte ToggleFrequency { get; set; }

        public byte ApertureLength { get; set; }

        public byte Waveform { get; set; }

        public ushort ADCMask { get; set; }
        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.MinozaCustomMeas_MeasInfo; } }


        public override bool FromByteArray(byte[] ByteArray)
        {
            if (ByteArray == null || ByteArray.Length != 25)
            {
                System.Diagnostics.Debug.WriteLine("ByteArray was null or not the correct length!");
                return false;

            }

            int i = 0;

            Enable = (ByteArray[i] & 0x80) != 0;
            GroupIndex = (byte)(ByteArray[i++] & 0x7F);
            ElectrodeStates = new byte[16];
            for (int j = 0; j < ElectrodeStates.Length; j += 2)
            {
                ElectrodeStates[j] = (byte)(ByteArray[i] & 0x0F);
                ElectrodeStates[j + 1] = (byte)(ByteArray[i++] >> 4);
            }
            GlobalGain = ByteArray[i++];
            // Bit 7 is the sign, bits 0 to 6 the magnitude: 0x85 reads back as -5.
            GlobalOffset = (sbyte)((ByteArray[i] & 0x80) != 0 ? -(ByteArray[i++] & 0x7F) : ByteArray[i++]);
            ChannelOffsetMultiplier = ByteArray[i++];
            ChannelOffsets = new sbyte[16];
            for (int j = 0; j < ChannelOffsets.Length; j += 2)
            {
                ChannelOffsets[j] = NibbleToSbyte(ByteArray[i]);
                ChannelOffsets[j + 1] = NibbleToSbyte((byte)(ByteArray[i++] >> 4));
            }
            ToggleFrequency = ByteArray[i++];
            ApertureLength = ByteArray[i++];
            Waveform = ByteArray[i++];
            ADCMask = (ushort)(ByteArray[i++] | (ByteArray[i++] << 8));

            return true;

        }


        public override void ToByteArray(out byte[] ByteArray)
        {
            List<byte> ba = new List<byte>();

            ba.Add((byte)((Enable ? 0x80 : 0) | (GroupIndex & 0x7F)));
            // The even electrode goes in the low nibble.
            for (int j = 0; j < ElectrodeStates.Length; j += 2)
            {
                ba.Add((byte)((ElectrodeStates[j] & 0x0F) | (ElectrodeStates[j + 1] << 4)));
            }
            ba.Add(GlobalGain);
            ba.Add((byte)(GlobalOffset < 0 ? 0x80 | -GlobalOffset : GlobalOffset));
            ba.Add(ChannelOffsetMultiplier);
            for (int j = 0; j < ChannelOffsets.Length; j += 2)
            {
                ba.Add((byte)(SbyteToNibble(ChannelOffsets[j]) | (SbyteToNibble(ChannelOffsets[j + 1]) << 4)));
            }
            ba.Add(ToggleFrequency);
            ba.Add(ApertureLength);
            ba.Add(Waveform);
            ba.Add((byte)(ADCMask & 0xFF));
            ba.Add((byte)(ADCMask >> 8));

            ByteArray = ba.ToArray();

        }


        #endregion

        /// <summary>
        /// 4-bit sign-magnitude: bit 3 the sign, bits 0 to 2 the magnitude, so -3 gives 0xB.
        /// </summary>
        private static byte SbyteToNibble(sbyte value)
        {
            return (byte)(value < 0 ? 0x08 | (-value & 0x07) : value & 0x07);
        }

        private static sbyte NibbleToSbyte(byte nibble)
        {
            return (sbyte)((nibble & 0x08) != 0 ? -(nibble & 0x07) : nibble & 0x07);
        }
    }
}
