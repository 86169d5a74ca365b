/*
 * Holds a Flare electrode configuration as five 32-bit masks (Tx0, Tx1, Rx0, Rx1 and ADCEn), packs
 * them little-endian into a 20-byte array and unpacks them again. ToString turns the same masks
 * into a readable map with one letter per drive and sense electrode. ElectrodeConfigString carries
 * that map into XML output, but its setter discards the value, so reading XML back restores only
 * the five masks.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Flare
{
    [Serializable()]
    public class AnyMeasElectrodeConfig_Flare : AnyMeasType
    {
        /// <summary>
        /// The TX loop in ToString covers the same 30 bits, 29 down to 0.
        /// </summary>
        [XmlIgnore()]
        public const int MaxDrives = 30;
        /// <summary>
        /// The RX loop covers bits 19 down to 0, and FromByteArray also uses this value as its
        /// minimum byte length.
        /// </summary>
        [XmlIgnore()]
        public const int MaxSenses = 20;


        public UInt32 Tx0 { get; set; }
        public UInt32 Tx1 { get; set; }
        public UInt32 Rx0 { get; set; }
        public UInt32 Rx1 { get; set; }
        public UInt32 ADCEn { get; set; }

        /// <summary>
        /// Used for Serializing and determining the type of context
        /// </summary>
        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get { return AnyMeasArrayTypes.Flare_ElectrodeConfig; }
        }

        /// <summary>
        /// Used to show the ElectrodeConfigString within the
        /// XML file specifying an AMB
        /// </summary>
        public string ElectrodeConfigString
        {
            // Recomputed from the current masks on every read.
            get { return ToString(); }
            // Left empty so XML deserialization can assign the property without changing any mask.
            set { }
        }

        public AnyMeasElectrodeConfig_Flare()
        {

        }

        /// <summary>
        /// Returns a string representing the sensor configuration represented for
        /// this bitmask.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString("");
        }

        public string ToString(string format)
        {
            StringBuilder ret = new StringBuilder();
            // Case and surrounding spaces are ignored, so " values " selects the hex view. The
            // parameterless ToString passes an empty format, which falls to the electrode map. A
            // null format throws here.
            format = format.Trim().ToUpperInvariant();

            int i;
            switch (format)
            {
                case "VALUES":
                    // Each mask prints as eight uppercase hex digits; for example, ADCEn = 0x1F
                    // prints 0000001F.
                    ret.AppendFormat("Tx0: {0}  Tx1: {1}  Rx0: {2}  Rx1: {3}  ADCEn: {4}",
                        Tx0.ToString("X8"), Tx1.ToString("X8"), Rx0.ToString("X8"), Rx1.ToString("X8"), ADCEn.ToString("X8"));
                    break;
                // Drive strength is bits 31 and 30 of Tx0 shifted down to a value from 0 to 3; for
                // example, Tx0 = 0x80000000 gives 2.
                default:
                    // Add drive strength (0=100%, 1=67%, 2=50%, 3=33%)
                    ret.AppendFormat("DriveStrength (0-3): {0}", (Tx0 & (3 << 30)) >> (30));

                    // Add the TX 
                    ret.Append(", TX: ");
                    // One character is written per drive bit, highest bit first, giving 30 TX
                    // characters. Bits 30 and 31 are left to the strength value above.
                    for (i = 29; i >= 0; i--)
                    {
                        // Tx1 decides between the N/P pair and the "-"/T pair, and Tx0 picks
                        // within it; for example, Tx1 bit set with Tx0 bit clear prints P.
                        if ((Tx1 & (1 << i)) != 0)
                            ret.Append(((Tx0 & (1 << i)) != 0) ? "N" : "P");
                        else
                            ret.Append(((Tx0 & (1 << i)) != 0) ? "-" : "T");
                    }

                    // Add the RX
                    ret.Append(", RX: ");
                    // Twenty sense characters follow, bit 19 first.
                    for (i = 19; i >= 0; i--)
                    {
                        // With ADCEn set, Rx1 must also be set to print A (Rx0 set) or D (Rx0
                        // clear); otherwise the character is "*".
                        if ((ADCEn & (1 << i)) != 0)
                        {
                            if ((Rx1 & (1 << i)) != 0)
                                ret.Append(((Rx0 & (1 << i)) != 0) ? "A" : "D");
                            else
                                ret.Append("*");
                        }
                        else
                        {
                            // With ADCEn clear, a set Rx1 prints "*", so "*" marks any bit where
                            // ADCEn and Rx1 disagree. When both are clear, Rx0 chooses between "-"
                            // and T.
                            if ((Rx1 & (1 << i)) != 0)
                                ret.Append("*");
                            else
                                ret.Append(((Rx0 & (1 << i)) != 0) ? "-" : "T");
                        }
                    }
                    break;
            }

            return ret.ToString();
        }

        /// <summary>
        /// Converts to a byte array for communication
        /// with the TM160
        /// </summary>
        /// <param name="ByteArray"></param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Five masks of four bytes each.
            ByteArray = new byte[20];

            // Least significant byte first: Tx0 = 0x12345678 becomes 78 56 34 12 at bytes 0 to 3.
            // Tx1, Rx0, Rx1 and ADCEn follow at bytes 4, 8, 12 and 16.
            ByteArray[0] = (byte)(Tx0 & 0xFF);
            ByteArray[1] = (byte)((Tx0 >> 8) & 0xFF);
            ByteArray[2] = (byte)((Tx0 >> 16) & 0xFF);
            ByteArray[3] = (byte)((Tx0 >> 24) & 0xFF);

            ByteArray[4] = (byte)(Tx1 & 0xFF);
            ByteArray[5] = (byte)((Tx1 >> 8) & 0xFF);
            ByteArray[6] = (byte)((Tx1 >> 16) & 0xFF);
            ByteArray[7] = (byte)((Tx1 >> 24) & 0xFF);

            ByteArray[8] = (byte)(Rx0 & 0xFF);
            ByteArray[9] = (byte)((Rx0 >> 8) & 0xFF);
            ByteArray[10] = (byte)((Rx0 >> 16) & 0xFF);
            ByteArray[11] = (byte)((Rx0 >> 24) & 0xFF);

            ByteArray[12] = (byte)(Rx1 & 0xFF);
            ByteArray[13] = (byte)((Rx1 >> 8) & 0xFF);
            ByteArray[14] = (byte)((Rx1 >> 16) & 0xFF);
            ByteArray[15] = (byte)((Rx1 >> 24) & 0xFF);

            ByteArray[16] = (byte)(ADCEn & 0xFF);
            ByteArray[17] = (byte)((ADCEn >> 8) & 0xFF);
            ByteArray[18] = (byte)((ADCEn >> 16) & 0xFF);
            ByteArray[19] = (byte)((ADCEn >> 24) & 0xFF);
        }

        /// <summary>
        /// Converts from the ByteArray to the actual 
        /// class values, used for returns from the
        /// TM160
        /// </summary>
        /// <param name="ByteArray"></param>
        /// <returns></returns>
        public override bool FromByteArray(byte[] ByteArray)
        {
            // MaxSenses is 20, which equals the 20 bytes read below. Longer arrays are accepted
            // and bytes past 19 are ignored; shorter ones return false with the masks unchanged.
            if (ByteArray.Length < MaxSenses)
                return false;

            int Index = 0;

            // Each mask is rebuilt by ORing its four bytes shifted to bit positions 0, 8, 16 and
            // 24, which reverses ToByteArray.
            Tx0 = ByteArray[Index++];
            Tx0 |= (uint)((ByteArray[Index++] << 8) & 0xFF00);
            Tx0 |= (uint)((ByteArray[Index++] << 16) & 0xFF0000);
            Tx0 |= (uint)((ByteArray[Index++] << 24) & 0xFF000000);

            Tx1 = ByteArray[Index++];
            Tx1 |= (uint)((ByteArray[Index++] << 8) & 0xFF00);
            Tx1 |= (uint)((ByteArray[Index++] << 16) & 0xFF0000);
            Tx1 |= (uint)((ByteArray[Index++] << 24) & 0xFF000000);

            Rx0 = ByteArray[Index++];
            Rx0 |= (uint)((ByteArray[Index++] << 8) & 0xFF00);
            Rx0 |= (uint)((ByteArray[Index++] << 16) & 0xFF0000);
            Rx0 |= (uint)((ByteArray[Index++] << 24) & 0xFF000000);

            Rx1 = ByteArray[Index++];
            Rx1 |= (uint)((ByteArray[Index++] << 8) & 0xFF00);
            Rx1 |= (uint)((ByteArray[Index++] << 16) & 0xFF0000);
            Rx1 |= (uint)((ByteArray[Index++] << 24) & 0xFF000000);

            ADCEn = ByteArray[Index++];
            ADCEn |= (uint)((ByteArray[Index++] << 8) & 0xFF00);
            ADCEn |= (uint)((ByteArray[Index++] << 16) & 0xFF0000);
            ADCEn |= (uint)((ByteArray[Index++] << 24) & 0xFF000000);

            return true;
        }
    }
}
