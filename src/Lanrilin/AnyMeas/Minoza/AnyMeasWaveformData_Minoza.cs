/*
 * Holds a waveform of 64 unsigned 32-bit samples and converts it to and from a fixed 256-byte
 * block. ToByteArray writes each sample as four bytes, least significant first, in sample-number
 * order. FromByteArray reads the same layout back, so a block from ToByteArray restores every
 * sample exactly. The copy constructor duplicates all 64 samples. The type also reports a fixed
 * array-type tag through ArrayType and can be serialized as XML, where each sample appears as its
 * own property.
 */
using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Minoza
{
    /// <summary>
    /// A flat record of 64 samples, one property each. Sample n sits at byte offset 4*n in the
    /// block form. Any sample added, removed or reordered must change ToByteArray, FromByteArray,
    /// the copy constructor and the 256-byte size and length check together, or the two conversions
    /// stop matching.
    /// </summary>
    [Serializable]
    public class AnyMeasWaveformData_Minoza : AnyMeasType
    {

        /// <summary>
        /// First sample, stored at byte offsets 0 to 3 of the block. Like every sample it starts at
        /// 0 when built with the parameterless constructor.
        /// </summary>
        public uint Data_00 { get; set; }
        public uint Data_01 { get; set; }
        public uint Data_02 { get; set; }
        public uint Data_03 { get; set; }
        public uint Data_04 { get; set; }
        public uint Data_05 { get; set; }
        public uint Data_06 { get; set; }
        public uint Data_07 { get; set; }
        public uint Data_08 { get; set; }
        public uint Data_09 { get; set; }
        public uint Data_10 { get; set; }
        public uint Data_11 { get; set; }
        public uint Data_12 { get; set; }
        public uint Data_13 { get; set; }
        public uint Data_14 { get; set; }
        public uint Data_15 { get; set; }
        public uint Data_16 { get; set; }
        public uint Data_17 { get; set; }
        public uint Data_18 { get; set; }
        public uint Data_19 { get; set; }
        public uint Data_20 { get; set; }
        public uint Data_21 { get; set; }
        public uint Data_22 { get; set; }
        public uint Data_23 { get; set; }
        public uint Data_24 { get; set; }
        public uint Data_25 { get; set; }
        public uint Data_26 { get; set; }
        public uint Data_27 { get; set; }
        public uint Data_28 { get; set; }
        public uint Data_29 { get; set; }
        public uint Data_30 { get; set; }
        /// <summary>
        /// Sample 31 sits at offsets 4*31 = 124 to 127, the last four bytes of the first half of
        /// the block.
        /// </summary>
        public uint Data_31 { get; set; }
        /// <summary>
        /// Sample 32 starts the second half of the block, at offset 128.
        /// </summary>
        public uint Data_32 { get; set; }
        public uint Data_33 { get; set; }
        public uint Data_34 { get; set; }
        public uint Data_35 { get; set; }
        public uint Data_36 { get; set; }
        public uint Data_37 { get; set; }
        public uint Data_38 { get; set; }
        public uint Data_39 { get; set; }
        public uint Data_40 { get; set; }
        public uint Data_41 { get; set; }
        public uint Data_42 { get; set; }
        public uint Data_43 { get; set; }
        public uint Data_44 { get; set; }
        public uint Data_45 { get; set; }
        public uint Data_46 { get; set; }
        public uint Data_47 { get; set; }
        public uint Data_48 { get; set; }
        public uint Data_49 { get; set; }
        public uint Data_50 { get; set; }
        public uint Data_51 { get; set; }
        public uint Data_52 { get; set; }
        public uint Data_53 { get; set; }
        public uint Data_54 { get; set; }
        public uint Data_55 { get; set; }
        public uint Data_56 { get; set; }
        public uint Data_57 { get; set; }
        public uint Data_58 { get; set; }
        public uint Data_59 { get; set; }
        public uint Data_60 { get; set; }
        public uint Data_61 { get; set; }
        public uint Data_62 { get; set; }
        /// <summary>
        /// Last sample, held at offsets 252 to 255, so the block ends exactly at 256 bytes.
        /// </summary>
        public uint Data_63 { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, so the tag is not written to XML and is never read
        /// back from it. The value comes from the getter alone and cannot be set.
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType
        {
            get
            {
                // The result is a constant and does not depend on any sample value.
                return AnyMeasArrayTypes.Minoza_WaveformData;
            }
        }

        /// <summary>
        /// Leaves all 64 samples at 0. XmlSerializer needs a public parameterless constructor to
        /// build the object before it sets the properties it reads.
        /// </summary>
        public AnyMeasWaveformData_Minoza()
        {

        }

        /// <summary>
        /// Builds a new instance with the same 64 sample values as Config. Config must not be null:
        /// reading its first property would throw a NullReferenceException before any sample is
        /// copied.
        /// </summary>
        public AnyMeasWaveformData_Minoza(AnyMeasWaveformData_Minoza Config)
        {
            // Each sample is a uint value, so the new instance holds its own copies. A later
            // change to Config does not reach this instance, and a change here does not reach
            // Config.
            Data_00 = Config.Data_00;
            Data_01 = Config.Data_01;
            Data_02 = Config.Data_02;
            Data_03 = Config.Data_03;
            Data_04 = Config.Data_04;
            Data_05 = Config.Data_05;
            Data_06 = Config.Data_06;
            Data_07 = Config.Data_07;
            Data_08 = Config.Data_08;
            Data_09 = Config.Data_09;
            Data_10 = Config.Data_10;
            Data_11 = Config.Data_11;
            Data_12 = Config.Data_12;
            Data_13 = Config.Data_13;
            Data_14 = Config.Data_14;
            Data_15 = Config.Data_15;
            Data_16 = Config.Data_16;
            Data_17 = Config.Data_17;
            Data_18 = Config.Data_18;
            Data_19 = Config.Data_19;
            Data_20 = Config.Data_20;
            Data_21 = Config.Data_21;
            Data_22 = Config.Data_22;
            Data_23 = Config.Data_23;
            Data_24 = Config.Data_24;
            Data_25 = Config.Data_25;
            Data_26 = Config.Data_26;
            Data_27 = Config.Data_27;
            Data_28 = Config.Data_28;
            Data_29 = Config.Data_29;
            Data_30 = Config.Data_30;
            Data_31 = Config.Data_31;
            Data_32 = Config.Data_32;
            Data_33 = Config.Data_33;
            Data_34 = Config.Data_34;
            Data_35 = Config.Data_35;
            Data_36 = Config.Data_36;
            Data_37 = Config.Data_37;
            Data_38 = Config.Data_38;
            Data_39 = Config.Data_39;
            Data_40 = Config.Data_40;
            Data_41 = Config.Data_41;
            Data_42 = Config.Data_42;
            Data_43 = Config.Data_43;
            Data_44 = Config.Data_44;
            Data_45 = Config.Data_45;
            Data_46 = Config.Data_46;
            Data_47 = Config.Data_47;
            Data_48 = Config.Data_48;
            Data_49 = Config.Data_49;
            Data_50 = Config.Data_50;
            Data_51 = Config.Data_51;
            Data_52 = Config.Data_52;
            Data_53 = Config.Data_53;
            Data_54 = Config.Data_54;
            Data_55 = Config.Data_55;
            Data_56 = Config.Data_56;
            Data_57 = Config.Data_57;
            Data_58 = Config.Data_58;
            Data_59 = Config.Data_59;
            Data_60 = Config.Data_60;
            Data_61 = Config.Data_61;
            Data_62 = Config.Data_62;
            // After this line all 64 samples match Config. The copy order does not matter, because
            // no sample depends on another.
            Data_63 = Config.Data_63;
        }

        /// <summary>
        /// Each call allocates a fresh array and hands it back through the out parameter, so the
        /// caller owns the result. The method has no failure path and does not change any sample.
        /// </summary>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // The output is always exactly 256 bytes: 64 samples of 4 bytes each, written in
            // sample-number order with the least significant byte first. Casting to byte keeps
            // only the low 8 bits of each shifted value. For example, Data_00 = 0x12345678 becomes
            // bytes 0x78, 0x56, 0x34, 0x12 at offsets 0 to 3, and Data_63 fills offsets 252 to
            // 255.
            ByteArray = new byte[256]
            {
                (byte)Data_00,
                (byte)(Data_00 >> 8),
                (byte)(Data_00 >> 16),
                (byte)(Data_00 >> 24),
                (byte)Data_01,
                (byte)(Data_01 >> 8),
                (byte)(Data_01 >> 16),
                (byte)(Data_01 >> 24),
                (byte)Data_02,
                (byte)(Data_02 >> 8),
                (byte)(Data_02 >> 16),
                (byte)(Data_02 >> 24),
                (byte)Data_03,
                (byte)(Data_03 >> 8),
                (byte)(Data_03 >> 16),
                (byte)(Data_03 >> 24),
                (byte)Data_04,
                (byte)(Data_04 >> 8),
                (byte)(Data_04 >> 16),
                (byte)(Data_04 >> 24),
                (byte)Data_05,
                (byte)(Data_05 >> 8),
                (byte)(Data_05 >> 16),
                (byte)(Data_05 >> 24),
                (byte)Data_06,
                (byte)(Data_06 >> 8),
                (byte)(Data_06 >> 16),
                (byte)(Data_06 >> 24),
                (byte)Data_07,
                (byte)(Data_07 >> 8),
                (byte)(Data_07 >> 16),
                (byte)(Data_07 >> 24),
                (byte)Data_08,
                (byte)(Data_08 >> 8),
                (byte)(Data_08 >> 16),
                (byte)(Data_08 >> 24),
                (byte)Data_09,
                (byte)(Data_09 >> 8),
                (byte)(Data_09 >> 16),
                (byte)(Data_09 >> 24),
                (byte)Data_10,
                (byte)(Data_10 >> 8),
                (byte)(Data_10 >> 16),
                (byte)(Data_10 >> 24),
                (byte)Data_11,
                (byte)(Data_11 >> 8),
                (byte)(Data_11 >> 16),
                (byte)(Data_11 >> 24),
                (byte)Data_12,
                (byte)(Data_12 >> 8),
                (byte)(Data_12 >> 16),
                (byte)(Data_12 >> 24),
                (byte)Data_13,
                (byte)(Data_13 >> 8),
                (byte)(Data_13 >> 16),
                (byte)(Data_13 >> 24),
                (byte)Data_14,
                (byte)(Data_14 >> 8),
                (byte)(Data_14 >> 16),
                (byte)(Data_14 >> 24),
                (byte)Data_15,
                (byte)(Data_15 >> 8),
                (byte)(Data_15 >> 16),
                (byte)(Data_15 >> 24),
                (byte)Data_16,
                (byte)(Data_16 >> 8),
                (byte)(Data_16 >> 16),
                (byte)(Data_16 >> 24),
                (byte)Data_17,
                (byte)(Data_17 >> 8),
                (byte)(Data_17 >> 16),
                (byte)(Data_17 >> 24),
                (byte)Data_18,
                (byte)(Data_18 >> 8),
                (byte)(Data_18 >> 16),
                (byte)(Data_18 >> 24),
                (byte)Data_19,
                (byte)(Data_19 >> 8),
                (byte)(Data_19 >> 16),
                (byte)(Data_19 >> 24),
                (byte)Data_20,
                (byte)(Data_20 >> 8),
                (byte)(Data_20 >> 16),
                (byte)(Data_20 >> 24),
                (byte)Data_21,
                (byte)(Data_21 >> 8),
                (byte)(Data_21 >> 16),
                (byte)(Data_21 >> 24),
                (byte)Data_22,
                (byte)(Data_22 >> 8),
                (byte)(Data_22 >> 16),
                (byte)(Data_22 >> 24),
                (byte)Data_23,
                (byte)(Data_23 >> 8),
                (byte)(Data_23 >> 16),
                (byte)(Data_23 >> 24),
                (byte)Data_24,
                (byte)(Data_24 >> 8),
                (byte)(Data_24 >> 16),
                (byte)(Data_24 >> 24),
                (byte)Data_25,
                (byte)(Data_25 >> 8),
                (byte)(Data_25 >> 16),
                (byte)(Data_25 >> 24),
                (byte)Data_26,
                (byte)(Data_26 >> 8),
                (byte)(Data_26 >> 16),
                (byte)(Data_26 >> 24),
                (byte)Data_27,
                (byte)(Data_27 >> 8),
                (byte)(Data_27 >> 16),
                (byte)(Data_27 >> 24),
                (byte)Data_28,
                (byte)(Data_28 >> 8),
                (byte)(Data_28 >> 16),
                (byte)(Data_28 >> 24),
                (byte)Data_29,
                (byte)(Data_29 >> 8),
                (byte)(Data_29 >> 16),
                (byte)(Data_29 >> 24),
                (byte)Data_30,
                (byte)(Data_30 >> 8),
                (byte)(Data_30 >> 16),
                (byte)(Data_30 >> 24),
                (byte)Data_31,
                (byte)(Data_31 >> 8),
                (byte)(Data_31 >> 16),
                (byte)(Data_31 >> 24),
                (byte)Data_32,
                (byte)(Data_32 >> 8),
                (byte)(Data_32 >> 16),
                (byte)(Data_32 >> 24),
                (byte)Data_33,
                (byte)(Data_33 >> 8),
                (byte)(Data_33 >> 16),
                (byte)(Data_33 >> 24),
                (byte)Data_34,
                (byte)(Data_34 >> 8),
                (byte)(Data_34 >> 16),
                (byte)(Data_34 >> 24),
                (byte)Data_35,
                (byte)(Data_35 >> 8),
                (byte)(Data_35 >> 16),
                (byte)(Data_35 >> 24),
                (byte)Data_36,
                (byte)(Data_36 >> 8),
                (byte)(Data_36 >> 16),
                (byte)(Data_36 >> 24),
                (byte)Data_37,
                (byte)(Data_37 >> 8),
                (byte)(Data_37 >> 16),
                (byte)(Data_37 >> 24),
                (byte)Data_38,
                (byte)(Data_38 >> 8),
                (byte)(Data_38 >> 16),
                (byte)(Data_38 >> 24),
                (byte)Data_39,
                (byte)(Data_39 >> 8),
                (byte)(Data_39 >> 16),
                (byte)(Data_39 >> 24),
                (byte)Data_40,
                (byte)(Data_40 >> 8),
                (byte)(Data_40 >> 16),
                (byte)(Data_40 >> 24),
                (byte)Data_41,
                (byte)(Data_41 >> 8),
                (byte)(Data_41 >> 16),
                (byte)(Data_41 >> 24),
                (byte)Data_42,
                (byte)(Data_42 >> 8),
                (byte)(Data_42 >> 16),
                (byte)(Data_42 >> 24),
                (byte)Data_43,
                (byte)(Data_43 >> 8),
                (byte)(Data_43 >> 16),
                (byte)(Data_43 >> 24),
                (byte)Data_44,
                (byte)(Data_44 >> 8),
                (byte)(Data_44 >> 16),
                (byte)(Data_44 >> 24),
                (byte)Data_45,
                (byte)(Data_45 >> 8),
                (byte)(Data_45 >> 16),
                (byte)(Data_45 >> 24),
                (byte)Data_46,
                (byte)(Data_46 >> 8),
                (byte)(Data_46 >> 16),
                (byte)(Data_46 >> 24),
                (byte)Data_47,
                (byte)(Data_47 >> 8),
                (byte)(Data_47 >> 16),
                (byte)(Data_47 >> 24),
                (byte)Data_48,
                (byte)(Data_48 >> 8),
                (byte)(Data_48 >> 16),
                (byte)(Data_48 >> 24),
                (byte)Data_49,
                (byte)(Data_49 >> 8),
                (byte)(Data_49 >> 16),
                (byte)(Data_49 >> 24),
                (byte)Data_50,
                (byte)(Data_50 >> 8),
                (byte)(Data_50 >> 16),
                (byte)(Data_50 >> 24),
                (byte)Data_51,
                (byte)(Data_51 >> 8),
                (byte)(Data_51 >> 16),
                (byte)(Data_51 >> 24),
                (byte)Data_52,
                (byte)(Data_52 >> 8),
                (byte)(Data_52 >> 16),
                (byte)(Data_52 >> 24),
                (byte)Data_53,
                (byte)(Data_53 >> 8),
                (byte)(Data_53 >> 16),
                (byte)(Data_53 >> 24),
                (byte)Data_54,
                (byte)(Data_54 >> 8),
                (byte)(Data_54 >> 16),
                (byte)(Data_54 >> 24),
                (byte)Data_55,
                (byte)(Data_55 >> 8),
                (byte)(Data_55 >> 16),
                (byte)(Data_55 >> 24),
                (byte)Data_56,
                (byte)(Data_56 >> 8),
                (byte)(Data_56 >> 16),
                (byte)(Data_56 >> 24),
                (byte)Data_57,
                (byte)(Data_57 >> 8),
                (byte)(Data_57 >> 16),
                (byte)(Data_57 >> 24),
                (byte)Data_58,
                (byte)(Data_58 >> 8),
                (byte)(Data_58 >> 16),
                (byte)(Data_58 >> 24),
                (byte)Data_59,
                (byte)(Data_59 >> 8),
                (byte)(Data_59 >> 16),
                (byte)(Data_59 >> 24),
                (byte)Data_60,
                (byte)(Data_60 >> 8),
                (byte)(Data_60 >> 16),
                (byte)(Data_60 >> 24),
                (byte)Data_61,
                (byte)(Data_61 >> 8),
                (byte)(Data_61 >> 16),
                (byte)(Data_61 >> 24),
                (byte)Data_62,
                (byte)(Data_62 >> 8),
                (byte)(Data_62 >> 16),
                (byte)(Data_62 >> 24),
                (byte)Data_63,
                (byte)(Data_63 >> 8),
                (byte)(Data_63 >> 16),
                (byte)(Data_63 >> 24)
            };
        }

        /// <summary>
        /// Fills the 64 samples from the first 256 bytes of ByteArray, using the layout that
        /// ToByteArray writes. It returns false only when the array is too short, and true after
        /// all samples are set. A null ByteArray throws a NullReferenceException at the length
        /// check.
        /// </summary>
        public override Boolean FromByteArray(byte[] ByteArray)
        {
            // Read cursor shared by all 64 reads below. Every read moves it forward by one byte,
            // so it goes from 0 to 256 in steps of four per sample.
            int index = 0;

            // The check runs before any sample is assigned, so a short array returns false and
            // leaves every sample as it was. An array longer than 256 bytes passes, and bytes from
            // offset 256 onward are ignored.
            if (ByteArray.Length < 256) return false;


            // C# evaluates the operands left to right, so the four index++ reads take offsets 0,
            // 1, 2 and 3 in that order, and the first byte becomes the low byte. For example,
            // 0x78, 0x56, 0x34, 0x12 gives 0x78 + 0x5600 + 0x340000 + 0x12000000 = 0x12345678. The
            // masks keep each shifted byte in its own lane, so adding the parts works like OR.
            Data_00 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 4 to 7. The masked parts never overlap, so the sum never carries into
            // a neighbouring byte.
            Data_01 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 8 to 11. For each sample, the byte at its lowest offset lands in bits
            // 0 to 7.
            Data_02 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 12 to 15. The shifts are done on int, because each byte is promoted to
            // int before shifting.
            Data_03 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 16 to 19. A top byte of 0x80 or more makes (byte << 24) a negative
            // int.
            Data_04 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 20 to 23. The 0xFF000000 literal is a uint, so the int & uint
            // operation is done in long. The sign extension from a negative shift is then cleared.
            // For example, 0x80 << 24 is -2147483648 as an int, and after the mask it is
            // 0x80000000 = 2147483648 as a long.
            Data_05 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 24 to 27. Because the highest term is a long, the whole sum is
            // computed in long. The outer cast to uint then keeps all 32 bits, so a sample such as
            // 0xFFFFFFFF comes back unchanged.
            Data_06 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 28 to 31. The 0xFF00 and 0xFF0000 masks change nothing, because a byte
            // shifted by 8 or 16 always fits within them. The 24-bit shift is the only one where
            // the mask changes the value.
            Data_07 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_08 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_09 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_10 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_11 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_12 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_13 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_14 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_15 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_16 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_17 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_18 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_19 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_20 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_21 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_22 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_23 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_24 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_25 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_26 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_27 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_28 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_29 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_30 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_31 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Data_32 reads offsets 128 to 131, the first sample of the block's second half.
            Data_32 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reads offsets 132 to 135. The pattern is the same for every sample: base offset 4*n,
            // with shifts of 0, 8, 16 and 24.
            Data_33 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_34 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_35 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_36 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_37 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_38 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_39 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_40 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_41 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_42 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_43 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_44 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_45 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_46 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_47 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_48 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_49 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_50 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_51 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_52 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_53 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_54 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_55 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_56 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_57 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_58 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_59 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_60 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_61 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            Data_62 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Data_63 reads offsets 252 to 255. This is the last read the length check allows for;
            // afterwards index equals 256.
            Data_63 = (uint)(ByteArray[index++] + ((ByteArray[index++] << 8) & 0xFF00) + 
        ((ByteArray[index++] << 16) & 0xFF0000) + ((ByteArray[index++] << 24) & 0xFF000000));

            // Reached only after all 64 samples are assigned. A true result means the object now
            // holds exactly the first 256 input bytes, decoded with the layout ToByteArray uses.
            return true;
        }
    }
}
