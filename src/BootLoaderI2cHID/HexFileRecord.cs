using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace BootLoaderI2cHID
{
    /// <summary>
    /// One parsed Intel HEX line. The segment and extended offsets are static, so they carry over
    /// between the records of a file until another address record replaces them; each
    /// HexFileParser.Parse starts them at zero.
    /// </summary>
    public class HexFileRecord
    {
        public enum RecordType:int
        {
            data,
            end_of_file,
            extended_segment_address,
            start_segment_address,
            extended_linear_address,
            start_linear_address
        };

        public RecordType rtype;
        public UInt32 address;
        public static UInt32 extendedAddress;
        public static UInt32 segmentAddress;
        public List<byte> buf;
        
        bool valid;

        public HexFileRecord(string s)
        {
            valid = false;
            buf = new List<byte>();

            if (s.Length > 0 && s[0] == ':')
            {
                byte b;
                UInt32 checksum = 0;
                LinkedList<byte> lineBytes = new LinkedList<byte>();
                
                // Each pair of hex digits after ':' becomes one byte; an odd digit count makes s[i
                // + 1] run past the end and throw.
                for(int i=1;i<s.Length;i+=2)
                {
                    b = (byte)(byte.Parse(s[i].ToString(), NumberStyles.HexNumber) << 4);
                    b = (byte)(b | byte.Parse(s[i + 1].ToString(), NumberStyles.HexNumber));

                    lineBytes.AddLast(b);
                }

                if (lineBytes.Count > 0)
                {
                    b = 0;
                    // Sums every byte except the last, which is the checksum.
                    for (int j = 0; j < (lineBytes.Count - 1); j++)
                    {                        
                        checksum += lineBytes.ElementAt<byte>(j);
                    }

                    checksum = checksum & 0xFF;
                    // Two's complement of the low byte: sum 0x3C gives 0xC4, matching a line whose
                    // final byte is 0xC4.
                    checksum = ~checksum + 1;
                    checksum = checksum & 0xFF;

                    valid = (checksum == lineBytes.Last<byte>());
                    if (valid)
                    {
                        lineBytes.RemoveFirst();
                        address = lineBytes.First();
                        lineBytes.RemoveFirst();
                        address = address << 8;
                        address = address | lineBytes.First();
                        lineBytes.RemoveFirst();
                        // Adds both the segment and linear offsets, so a file mixing the two
                        // address record types gets both applied.
                        address += (segmentAddress + extendedAddress);
                        rtype = (RecordType)lineBytes.First();
                        lineBytes.RemoveFirst();

                        switch (rtype)
                        {
                            case RecordType.data:
                                // Removes the trailing checksum so buf holds only payload bytes.
                                lineBytes.RemoveLast();
                                foreach (byte dataByte in lineBytes)
                                {
                                    buf.Add(dataByte);
                                }
                                break;

                            case RecordType.end_of_file:
                                break;

                            case RecordType.extended_segment_address:
                                segmentAddress = lineBytes.First();
                                segmentAddress = segmentAddress << 8;
                                lineBytes.RemoveFirst();
                                segmentAddress = segmentAddress | lineBytes.First();
                                // Segment value is shifted by 4 bits: 0x1000 becomes 0x10000.
                                segmentAddress = segmentAddress * 16;
                                break;

                            case RecordType.start_segment_address:
                                // The four data bytes hold the start address.
                                buf.AddRange(lineBytes.Take(4));
                                break;

                            case RecordType.extended_linear_address:
                                extendedAddress = lineBytes.First();
                                extendedAddress = extendedAddress << 8;
                                lineBytes.RemoveFirst();
                                extendedAddress = extendedAddress | lineBytes.First();
                                // Upper 16 address bits: 0x0001 becomes 0x00010000.
                                extendedAddress = extendedAddress << 16;
                                break;

                            case RecordType.start_linear_address:
                                // The four data bytes hold the start address.
                                buf.AddRange(lineBytes.Take(4));
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends rec's bytes only if rec begins directly after this record's last byte; rec
        /// itself is left unchanged.
        /// </summary>
        public bool merge(HexFileRecord rec)
        {
            bool result=false;

            if ((getAddress() + getSize()) == rec.getAddress())
            {
                foreach (byte b in rec.buf)
                {
                    buf.Add(b);
                }

                result = true;
            }

            return result;
        }

        public bool isValid()
        {
            return valid;
        }

        public RecordType getRecordType()
        {
            return rtype;
        }

        public UInt32 getAddress()
        {
            return address;
        }

        public int getSize()
        {
            return buf.Count;
        }

    }
}
