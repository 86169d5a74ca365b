using System;
using System.Collections.Generic;
using System.Linq;

using Lanrilin.Common;
using Lanrilin.Common.ExtensionMethods;

using BootLoaderI2cHID;

namespace Lanrilin.ExtAccess
{
    /// <summary>
    /// Parses a firmware hex image and locates the read-only system information block inside it.
    /// The first record's buffer is treated as the whole image, so the search only covers that
    /// record.
    /// </summary>
    public class BoraxHexFileParser : HexFileParser
    {
        /// <summary>
        /// Marker word that opens a read-only config set. It is converted to the requested byte
        /// order before searching, so the same constant matches both big and little endian images.
        /// </summary>
        UInt32 ConfigReadOnlySet_Signature = 0x536F7243;

        public BoraxHexFileParser(string Filename) : base(Filename)
        {
            // Do nothing
        }

        /// <summary>
        /// Returns the last matching read-only config found in the image, or null when no candidate
        /// passes the checks. The byte order must match the image, otherwise neither the signature
        /// nor the lengths decode correctly.
        /// </summary>
        public SysInfoROConfig ExtractSysInfoROConfig(ByteOrder byteOrder)
        {
            SysInfoROConfig outSysInfoROConfig = null;
            base.Parse();

            List<byte> hexBytes = recList.First().buf;

            // the hex file needs to be parsed to bytes which are either
            //   - Big Endian
            //   - or Little endian
            // Endianizer is used to maintain this coherence. So we will
            // need to Endianize the signature
            byte[] signatureBytes = Endianizer.ByteArrayFromEndianValueType(this.ConfigReadOnlySet_Signature, byteOrder);

            // We don't know at which index the ROConfig set is in
            // so we have to find it manually
            // we search for each occurance of the signature
            int[] indexes = hexBytes.GetIndexesOfPattern(signatureBytes);
            // Every occurrence of the signature is tried because the same bytes can appear by
            // chance in code or data. A later valid match overwrites an earlier one.
            foreach (int index in indexes)
            {
                // The word eight bytes past the signature must look like a RAM address: top byte
                // 0x20 and low twelve bits zero. For example, 0x20001000 passes and 0x20001004
                // does not.
                int indexIAP = index + 8;
                uint IapValue = Endianizer.EndianValueTypeFromByteArray<uint>(hexBytes.ToArray(), ref indexIAP, byteOrder);

                if ((IapValue >> 24) == 0x20 && (IapValue & 0xFFF) == 0x0)
                {
                    // this is an RO config
                    int indexLen = index + 4;
                    // The 16-bit set length sits four bytes after the signature. A zero length, or
                    // one that runs past the end of the image, skips the candidate.
                    ushort Length = Endianizer.EndianValueTypeFromByteArray<ushort>(hexBytes.ToArray(), ref indexLen, byteOrder);
                    if (Length != 0 && index + Length <= hexBytes.Count())
                    {
                        List<byte> roConfigBytes = hexBytes.GetRange(index, Length);
                        uint memAddr = 0x20000000;

                        // Returns null when the access address is missing from the set or its
                        // bytes run past the set, and the candidate is then skipped.
                        byte[] configBytes = GetSpecificConfigBytes
                        (
                            memAddr,
                            byteOrder,
                            roConfigBytes
                        );
                        if (configBytes == null) continue;

                        outSysInfoROConfig = new SysInfoROConfig();

                        outSysInfoROConfig.FromByteArray(configBytes, byteOrder);
                    }
                }
            }

            return outSysInfoROConfig;
        }

        /// <summary>
        /// Finds the first entry whose address equals extAccessAddress and returns the configLen
        /// bytes of payload that start 20 bytes after that address. Returns null when the address
        /// is absent or the payload runs past the end of the set.
        /// </summary>
        static byte[] GetSpecificConfigBytes(uint extAccessAddress, ByteOrder byteOrder, List<byte> roConfigBytes)
        {
            int configDataOffset = 20;
            byte[] extAccessAddressBytes = Endianizer.ByteArrayFromEndianValueType(extAccessAddress, byteOrder);
            int[] indexes = roConfigBytes.GetIndexesOfPattern(extAccessAddressBytes);
            if (indexes.Length == 0)
            {
                return null;
            }
            int idxExtAccessAddress = indexes[0];

            // Length is located directly after the address
            int idx = idxExtAccessAddress + 4;
            ushort configLen = Endianizer.EndianValueTypeFromByteArray<ushort>(roConfigBytes.ToArray(), ref idx, byteOrder);
            if (idxExtAccessAddress + configDataOffset + configLen > roConfigBytes.Count)
            {
                return null;
            }
            // The payload begins a fixed 20 bytes past the address, while the length is read at
            // offset 4.
            List<byte> outConfigBytes = roConfigBytes.GetRange(idxExtAccessAddress + configDataOffset, configLen);
            return outConfigBytes.ToArray();

        }
    }
}
