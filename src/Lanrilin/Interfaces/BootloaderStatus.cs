using System;

namespace Lanrilin.Interfaces
{
	/// <summary>
	/// Decoded form of the bootloader's little-endian status reply; fields after byte 4 move
	/// depending on Version.
	/// </summary>
	public class BootloaderStatus
	{
		public UInt16 Sentinel;
		public byte Version;
		public ErrorCodes LastError;

		/// <summary>
		/// 0:Image layout
		/// 2:1:Active Image
		/// 3:Busy bit
		/// 4:Valid image bit
		/// 5:Force bit
		/// 6:Unused
		/// 7:Unused
		/// </summary>
		public byte Flags;
		public ImageLayouts ImageLayout;
		public ActiveImages ActiveImage;
		public bool bBusy;
		public bool bImageValid;
		public bool bForce;

		/// <summary>
		/// Version 8+ only - Describes as size of the atomic write that the bootloader
		/// will perform when performing writes. If this is 0, the info was not available
		/// </summary>
		public byte AtomicWriteSize;

		/// <summary>
		/// Version 8+ only - Describes the amount of time in us that the bootloader will
		/// wait after issuing a write to all bytes that were written
		/// </summary>
		public byte ByteWriteDelayUs;

		/// <summary>
		/// Version 8+ only - Describes the amount of time in ms that the bootloader will
		/// wait after sending a region format request for each 1K bytes to be formatted
		/// </summary>
		public byte RegionFormatDelayMsPer1K;

		public UInt32 MemAddress;
		public UInt16 NumBytes;
		public byte[] ReadData;
		public UInt16 Checksum;

		public bool FromByteArray(byte[] byteArray)
		{
			if (byteArray == null)
			{
				throw new NullReferenceException("byteArray");
			}
			// Little-endian: byte 0 is the low byte.
			Sentinel = (UInt16)((byteArray[0] << 0) | (byteArray[1] << 8));
			Version = (byteArray[2]);
			LastError = (ErrorCodes)(byteArray[3]);
			Flags = (byteArray[4]);
			ImageLayout = ((byteArray[4] & 0x01) == 0) ? ImageLayouts.Single : ImageLayouts.Dual;
			// Bits 1-2 of the flags byte 4: zero is None, 1 is One, otherwise Two.
			ActiveImage = ((byteArray[4] & 0x06) == 0) ?
							ActiveImages.None :
							((((byteArray[4] & 0x06) >> 1) == 1) ?
							ActiveImages.One :
							ActiveImages.Two);
			bBusy = ((byteArray[4] & 0x08) != 0);
			bImageValid = ((byteArray[4] & 0x10) != 0);
			bForce = ((byteArray[4] & 0x20) != 0);

			// From version 8 three timing bytes come first, so the address begins at byte 8
			// instead of 5.
			if (Version >= 8)
			{
				AtomicWriteSize = (byteArray[5]);
				ByteWriteDelayUs = (byteArray[6]);
				RegionFormatDelayMsPer1K = (byteArray[7]);
				MemAddress = (UInt32)((byteArray[8] << 0) | (byteArray[9] << 8) | (byteArray[10] << 16) | (byteArray[11] << 24));
				NumBytes = (UInt16)((byteArray[12] << 0) | (byteArray[13] << 8));
				// At most 514 bytes are copied; the array must hold 14 + count + 2 bytes or an
				// IndexOutOfRangeException is thrown.
				UInt16 ByteCount = NumBytes > 512 + 2 ? (UInt16)(512 + 2) : NumBytes;
				ReadData = new byte[ByteCount];
				for (int i = 0; i < ReadData.Length; i++)
				{
					ReadData[i] = (byteArray[14 + i]);
				}
				// The checksum comes straight after the data, low byte first.
				Checksum = (UInt16)((byteArray[14 + ReadData.Length]) | (byteArray[14 + ReadData.Length + 1] << 8));
			}
			else
			{
				AtomicWriteSize = ByteWriteDelayUs = RegionFormatDelayMsPer1K = 0;
				MemAddress = (UInt32)((byteArray[5] << 0) | (byteArray[6] << 8) | (byteArray[7] << 16) | (byteArray[8] << 24));
				NumBytes = (UInt16)((byteArray[9] << 0) | (byteArray[10] << 8));
				// Older layout: at most 517 bytes are copied, starting at byte 11, and a 2-byte
				// checksum follows.
				UInt16 ByteCount = NumBytes > 512 + 5 ? (UInt16)(512 + 5) : NumBytes;
				ReadData = new byte[ByteCount];
				for (int i = 0; i < ReadData.Length; i++)
				{
					ReadData[i] = (byteArray[11 + i]);
				}
				Checksum = (UInt16)((byteArray[11 + ReadData.Length]) | (byteArray[11 + ReadData.Length + 1] << 8));
			}
			// Always returns true; a reply that is too short throws instead of returning false.
			return true;
		}
	}
}
