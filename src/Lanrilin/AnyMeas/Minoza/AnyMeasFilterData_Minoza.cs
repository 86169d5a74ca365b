/*
 * Holds a block of sixty-four unsigned 32-bit values and converts it to and from a 256-byte
 * little-endian image, four bytes per value in Data_00 to Data_63 order. ToByteArray and
 * FromByteArray override AnyMeasType members and share one layout, so bytes written by one load
 * back unchanged through the other. The copy constructor duplicates another instance value by
 * value, and the parameterless constructor starts every value at zero. ArrayType reports the fixed
 * Minoza_FilterData tag for this layout and is kept out of XML output. The sixty-four public
 * read-write properties carry the data for serialization.
 */
namespace Lanrilin.AnyMeas.Minoza
{
	using System;

	/// <summary>
	/// Serializable lets the runtime's formatter-based serializers write the auto-property backing
	/// fields. XmlSerializer does not use this attribute; it works from the public properties
	/// instead.
	/// </summary>
	[Serializable]
	public class AnyMeasFilterData_Minoza : AnyMeasType
	{
		/// <summary>
		/// Word 0 of the block, at bytes 0 to 3 of the image, least significant byte first. Each
		/// following Data_n sits at byte offset 4 × n. If a value is added or moved, the property
		/// list, the copy constructor and both conversion methods must all change together.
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
		/// Data_31 ends the first half of the image at bytes 124 to 127. Data_32 begins the second
		/// half at offset 128.
		/// </summary>
		public uint Data_31 { get; set; }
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
		/// Data_63 is the last word, at bytes 252 to 255, which makes the image exactly 64 × 4 =
		/// 256 bytes long.
		/// </summary>
		public uint Data_63 { get; set; }

		/// <summary>
		/// XmlIgnore keeps this computed tag out of XML output and stops the XML reader from
		/// looking for it. The value comes from the type itself, so nothing has to be stored or
		/// restored.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Minoza_FilterData; } }

		/// <summary>
		/// XmlSerializer needs a parameterless constructor to create an instance before it fills
		/// the properties. All sixty-four values start at zero, so ToByteArray on a fresh object
		/// returns 256 zero bytes.
		/// </summary>
		public AnyMeasFilterData_Minoza()
		{
		}

		/// <summary>
		/// Takes each of the sixty-four values from Config. Every property is a uint, so the new
		/// object shares no state with Config, and later changes to either one leave the other
		/// alone. A null Config throws NullReferenceException at the first read.
		/// </summary>
		public AnyMeasFilterData_Minoza(AnyMeasFilterData_Minoza Config)
		{
			// The assignments follow the same Data_00 to Data_63 order as the byte layout. That
			// order does not affect the result, but it makes a skipped or repeated property easy
			// to spot.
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
			// This is the last value copied. A property added to the class without a matching line
			// here would stay at zero in the copy.
			Data_63 = Config.Data_63;
		}

		/// <summary>
		/// Builds a new 256-byte array from the current values on every call. The caller owns that
		/// array, so changing it does not change this object. Each value contributes four bytes in
		/// little-endian order: with Data_00 = 0x12345678, bytes 0 to 3 are 0x78, 0x56, 0x34, 0x12.
		/// </summary>
		public override void ToByteArray(out byte[] ByteArray)
		{
			// Each row packs one value. The plain cast keeps bits 0 to 7. The shifts by 8, 16 and
			// 24 move bits 8 to 15, 16 to 23 and 24 to 31 into the low byte before the cast drops
			// the rest. Row n fills indices 4n to 4n+3, giving 64 rows × 4 = 256 bytes.
			ByteArray = new byte[]
			{
				(byte)Data_00 ,(byte)(Data_00 >>  8),(byte)(Data_00 >> 16),(byte)(Data_00 >> 24),
				(byte)Data_01 ,(byte)(Data_01 >>  8),(byte)(Data_01 >> 16),(byte)(Data_01 >> 24),
				(byte)Data_02 ,(byte)(Data_02 >>  8),(byte)(Data_02 >> 16),(byte)(Data_02 >> 24),
				(byte)Data_03 ,(byte)(Data_03 >>  8),(byte)(Data_03 >> 16),(byte)(Data_03 >> 24),
				(byte)Data_04 ,(byte)(Data_04 >>  8),(byte)(Data_04 >> 16),(byte)(Data_04 >> 24),
				(byte)Data_05 ,(byte)(Data_05 >>  8),(byte)(Data_05 >> 16),(byte)(Data_05 >> 24),
				(byte)Data_06 ,(byte)(Data_06 >>  8),(byte)(Data_06 >> 16),(byte)(Data_06 >> 24),
				(byte)Data_07 ,(byte)(Data_07 >>  8),(byte)(Data_07 >> 16),(byte)(Data_07 >> 24),
				(byte)Data_08 ,(byte)(Data_08 >>  8),(byte)(Data_08 >> 16),(byte)(Data_08 >> 24),
				(byte)Data_09 ,(byte)(Data_09 >>  8),(byte)(Data_09 >> 16),(byte)(Data_09 >> 24),
				(byte)Data_10 ,(byte)(Data_10 >>  8),(byte)(Data_10 >> 16),(byte)(Data_10 >> 24),
				(byte)Data_11 ,(byte)(Data_11 >>  8),(byte)(Data_11 >> 16),(byte)(Data_11 >> 24),
				(byte)Data_12 ,(byte)(Data_12 >>  8),(byte)(Data_12 >> 16),(byte)(Data_12 >> 24),
				(byte)Data_13 ,(byte)(Data_13 >>  8),(byte)(Data_13 >> 16),(byte)(Data_13 >> 24),
				(byte)Data_14 ,(byte)(Data_14 >>  8),(byte)(Data_14 >> 16),(byte)(Data_14 >> 24),
				(byte)Data_15 ,(byte)(Data_15 >>  8),(byte)(Data_15 >> 16),(byte)(Data_15 >> 24),
				(byte)Data_16 ,(byte)(Data_16 >>  8),(byte)(Data_16 >> 16),(byte)(Data_16 >> 24),
				(byte)Data_17 ,(byte)(Data_17 >>  8),(byte)(Data_17 >> 16),(byte)(Data_17 >> 24),
				(byte)Data_18 ,(byte)(Data_18 >>  8),(byte)(Data_18 >> 16),(byte)(Data_18 >> 24),
				(byte)Data_19 ,(byte)(Data_19 >>  8),(byte)(Data_19 >> 16),(byte)(Data_19 >> 24),
				(byte)Data_20 ,(byte)(Data_20 >>  8),(byte)(Data_20 >> 16),(byte)(Data_20 >> 24),
				(byte)Data_21 ,(byte)(Data_21 >>  8),(byte)(Data_21 >> 16),(byte)(Data_21 >> 24),
				(byte)Data_22 ,(byte)(Data_22 >>  8),(byte)(Data_22 >> 16),(byte)(Data_22 >> 24),
				(byte)Data_23 ,(byte)(Data_23 >>  8),(byte)(Data_23 >> 16),(byte)(Data_23 >> 24),
				(byte)Data_24 ,(byte)(Data_24 >>  8),(byte)(Data_24 >> 16),(byte)(Data_24 >> 24),
				(byte)Data_25 ,(byte)(Data_25 >>  8),(byte)(Data_25 >> 16),(byte)(Data_25 >> 24),
				(byte)Data_26 ,(byte)(Data_26 >>  8),(byte)(Data_26 >> 16),(byte)(Data_26 >> 24),
				(byte)Data_27 ,(byte)(Data_27 >>  8),(byte)(Data_27 >> 16),(byte)(Data_27 >> 24),
				(byte)Data_28 ,(byte)(Data_28 >>  8),(byte)(Data_28 >> 16),(byte)(Data_28 >> 24),
				(byte)Data_29 ,(byte)(Data_29 >>  8),(byte)(Data_29 >> 16),(byte)(Data_29 >> 24),
				(byte)Data_30 ,(byte)(Data_30 >>  8),(byte)(Data_30 >> 16),(byte)(Data_30 >> 24),
				(byte)Data_31 ,(byte)(Data_31 >>  8),(byte)(Data_31 >> 16),(byte)(Data_31 >> 24),
				(byte)Data_32 ,(byte)(Data_32 >>  8),(byte)(Data_32 >> 16),(byte)(Data_32 >> 24),
				(byte)Data_33 ,(byte)(Data_33 >>  8),(byte)(Data_33 >> 16),(byte)(Data_33 >> 24),
				(byte)Data_34 ,(byte)(Data_34 >>  8),(byte)(Data_34 >> 16),(byte)(Data_34 >> 24),
				(byte)Data_35 ,(byte)(Data_35 >>  8),(byte)(Data_35 >> 16),(byte)(Data_35 >> 24),
				(byte)Data_36 ,(byte)(Data_36 >>  8),(byte)(Data_36 >> 16),(byte)(Data_36 >> 24),
				(byte)Data_37 ,(byte)(Data_37 >>  8),(byte)(Data_37 >> 16),(byte)(Data_37 >> 24),
				(byte)Data_38 ,(byte)(Data_38 >>  8),(byte)(Data_38 >> 16),(byte)(Data_38 >> 24),
				(byte)Data_39 ,(byte)(Data_39 >>  8),(byte)(Data_39 >> 16),(byte)(Data_39 >> 24),
				(byte)Data_40 ,(byte)(Data_40 >>  8),(byte)(Data_40 >> 16),(byte)(Data_40 >> 24),
				(byte)Data_41 ,(byte)(Data_41 >>  8),(byte)(Data_41 >> 16),(byte)(Data_41 >> 24),
				(byte)Data_42 ,(byte)(Data_42 >>  8),(byte)(Data_42 >> 16),(byte)(Data_42 >> 24),
				(byte)Data_43 ,(byte)(Data_43 >>  8),(byte)(Data_43 >> 16),(byte)(Data_43 >> 24),
				(byte)Data_44 ,(byte)(Data_44 >>  8),(byte)(Data_44 >> 16),(byte)(Data_44 >> 24),
				(byte)Data_45 ,(byte)(Data_45 >>  8),(byte)(Data_45 >> 16),(byte)(Data_45 >> 24),
				(byte)Data_46 ,(byte)(Data_46 >>  8),(byte)(Data_46 >> 16),(byte)(Data_46 >> 24),
				(byte)Data_47 ,(byte)(Data_47 >>  8),(byte)(Data_47 >> 16),(byte)(Data_47 >> 24),
				(byte)Data_48 ,(byte)(Data_48 >>  8),(byte)(Data_48 >> 16),(byte)(Data_48 >> 24),
				(byte)Data_49 ,(byte)(Data_49 >>  8),(byte)(Data_49 >> 16),(byte)(Data_49 >> 24),
				(byte)Data_50 ,(byte)(Data_50 >>  8),(byte)(Data_50 >> 16),(byte)(Data_50 >> 24),
				(byte)Data_51 ,(byte)(Data_51 >>  8),(byte)(Data_51 >> 16),(byte)(Data_51 >> 24),
				(byte)Data_52 ,(byte)(Data_52 >>  8),(byte)(Data_52 >> 16),(byte)(Data_52 >> 24),
				(byte)Data_53 ,(byte)(Data_53 >>  8),(byte)(Data_53 >> 16),(byte)(Data_53 >> 24),
				(byte)Data_54 ,(byte)(Data_54 >>  8),(byte)(Data_54 >> 16),(byte)(Data_54 >> 24),
				(byte)Data_55 ,(byte)(Data_55 >>  8),(byte)(Data_55 >> 16),(byte)(Data_55 >> 24),
				(byte)Data_56 ,(byte)(Data_56 >>  8),(byte)(Data_56 >> 16),(byte)(Data_56 >> 24),
				(byte)Data_57 ,(byte)(Data_57 >>  8),(byte)(Data_57 >> 16),(byte)(Data_57 >> 24),
				(byte)Data_58 ,(byte)(Data_58 >>  8),(byte)(Data_58 >> 16),(byte)(Data_58 >> 24),
				(byte)Data_59 ,(byte)(Data_59 >>  8),(byte)(Data_59 >> 16),(byte)(Data_59 >> 24),
				(byte)Data_60 ,(byte)(Data_60 >>  8),(byte)(Data_60 >> 16),(byte)(Data_60 >> 24),
				(byte)Data_61 ,(byte)(Data_61 >>  8),(byte)(Data_61 >> 16),(byte)(Data_61 >> 24),
				(byte)Data_62 ,(byte)(Data_62 >>  8),(byte)(Data_62 >> 16),(byte)(Data_62 >> 24),
				(byte)Data_63 ,(byte)(Data_63 >>  8),(byte)(Data_63 >> 16),(byte)(Data_63 >> 24),
			};
		}

		/// <summary>
		/// Loads all sixty-four values from the first 256 bytes of ByteArray, using the same
		/// little-endian layout that ToByteArray writes, and returns true. A shorter array returns
		/// false before any property changes, so the object keeps its old values. Bytes past index
		/// 255 are ignored, and a null array throws NullReferenceException at the length check.
		/// </summary>
		public override bool FromByteArray(byte[] ByteArray)
		{
			// 256 = 64 values × 4 bytes. An array of 255 bytes would fail on the very last read
			// after 63 values had already been overwritten; rejecting it here avoids that
			// half-updated state.
			if (ByteArray.Length < 256) return false;
			// i is the read cursor shared by every line below. Each line advances it by four, so
			// Data_n reads indices 4n to 4n+3.
			int i = 0;
			// C# evaluates the four ByteArray[i++] operands left to right, so the first byte read
			// becomes bits 0 to 7 and the fourth becomes bits 24 to 31. Each byte is promoted to
			// int before shifting, so 0xFF << 24 is a negative int. Pairing it with the uint mask
			// 0xFF000000 widens both operands to long, and the mask clears the sign-extended upper
			// bits. Example: bytes 0x78, 0x56, 0x34, 0x12 sum to 0x12345678, which the cast stores
			// as a uint.
			Data_00 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			// Data_01 starts at i = 4. A row removed or repeated here would shift every later
			// value by four bytes and raise no error, because the length check only counts bytes.
			Data_01 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_02 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_03 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_04 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_05 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_06 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_07 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_08 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_09 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_10 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_11 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_12 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_13 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_14 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_15 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_16 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_17 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_18 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_19 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_20 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_21 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_22 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_23 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_24 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_25 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_26 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_27 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_28 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_29 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_30 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_31 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			// Halfway point: i is 128 when this line starts and 132 when it ends.
			Data_32 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_33 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_34 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_35 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_36 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_37 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_38 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_39 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_40 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_41 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_42 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_43 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_44 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_45 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_46 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_47 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_48 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_49 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_50 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_51 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_52 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_53 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_54 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_55 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_56 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_57 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_58 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_59 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_60 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_61 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			Data_62 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			// The last read covers indices 252 to 255. Afterwards i equals 256, matching the
			// length required by the check above.
			Data_63 = (uint)(((ByteArray[i++] <<  0) & 0x000000FF) + ((ByteArray[i++] <<  8) & 0x0000FF00) + ((ByteArray[i++] << 16) & 0x00FF0000) + ((ByteArray[i++] << 24) & 0xFF000000));
			// true means all sixty-four values were replaced. The only false return happens before
			// any assignment, so a false result leaves the object exactly as it was.
			return true;
		}
	}
}
