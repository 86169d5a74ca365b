using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lanrilin.AnyMeas;
using Lanrilin.AnyMeas.MinozaCustomMeas;

namespace Models
{
    /// <summary>
    /// Holds one measurement setup: a single global block plus indexed group and measurement lists.
    /// The list index is the slot number used by GetDiffs and in the generated C arrays.
    /// </summary>
    public class ProjectModel
    {
        public AnyMeasGlobalInfo_MinozaCustomMeas GlobalInfo { get; set; }

        public List<AnyMeasGroupInfo_MinozaCustomMeas> GroupInfoList { get; set; } = new List<AnyMeasGroupInfo_MinozaCustomMeas>();
        public List<AnyMeasInfo_MinozaCustomMeas> MeasInfoList { get; set; } = new List<AnyMeasInfo_MinozaCustomMeas>();

        public ProjectModel()
        {

        }

        /// <summary>
        /// Copies each item through Copy() so that edits to the new model do not reach the source
        /// lists. A null source leaves GlobalInfo null and both lists empty.
        /// </summary>
        public ProjectModel(ProjectModel projectToCopy)
        {
            if (projectToCopy == null)
            {
                return;
            }

            // The cast makes the null test use AnyMeasType's operators.
            if ((AnyMeasType) projectToCopy.GlobalInfo != null)
            {
                GlobalInfo = projectToCopy.GlobalInfo.Copy();
            }
            if (projectToCopy.GroupInfoList != null)
            {
                foreach (var i in projectToCopy.GroupInfoList)
                {
                    GroupInfoList.Add(i.Copy());
                }
            }
            if (projectToCopy.MeasInfoList != null)
            {
                foreach (var i in projectToCopy.MeasInfoList)
                {
                    MeasInfoList.Add(i.Copy());
                }
            }
        }

        /// <summary>
        /// Returns (index, value) pairs for each setting that differs from oldConfig, or null when
        /// nothing differs. The global block is always reported at index 0. A null oldConfig copies
        /// to an empty model, so every current group and measurement is reported.
        /// </summary>
        public List<Tuple<ushort, AnyMeasType>> GetDiffs(ProjectModel oldConfig)
        {
            List<Tuple<ushort, AnyMeasType>> newValues = null;
            var oldConfigCopy = new ProjectModel(oldConfig);

            // Both sides are cast so the comparison uses AnyMeasType's != operator.
            if ((AnyMeasType) GlobalInfo != (AnyMeasType) oldConfigCopy.GlobalInfo)
            {
                newValues = new List<Tuple<ushort, AnyMeasType>> { new Tuple<ushort, AnyMeasType>(0, GlobalInfo.Copy()) };
            }

            // Only current groups are checked, so groups missing from this model produce no entry.
            for (ushort i = 0; i < GroupInfoList.Count; ++i)
            {
                if (i >= oldConfigCopy.GroupInfoList.Count || (AnyMeasType) oldConfigCopy.GroupInfoList[i] != GroupInfoList[i])
                {
                    if (newValues == null)
                    {
                        newValues = new List<Tuple<ushort, AnyMeasType>>();
                    }
                    newValues.Add(new Tuple<ushort, AnyMeasType>(i, GroupInfoList[i].Copy()));
                }
            }

            // Measurements are checked up to the longer of the two lists, so slots dropped from
            // this model can still be reported.
            var numMeasSensorDefs = Math.Max(MeasInfoList.Count, oldConfigCopy.MeasInfoList.Count);

            for (ushort i = 0; i < numMeasSensorDefs; ++i)
            {
                if (i >= MeasInfoList.Count)
                {
                    if (newValues == null)
                    {
                        newValues = new List<Tuple<ushort, AnyMeasType>>();
                    }
                    // A dropped measurement slot is sent as a disabled entry so the old definition
                    // stops running.
                    newValues.Add(new Tuple<ushort, AnyMeasType>(i, new Lanrilin.AnyMeas.MinozaCustomMeas.AnyMeasInfo_MinozaCustomMeas { Enable = false }));
                }
                else if (i >= oldConfigCopy.MeasInfoList.Count || (AnyMeasType) oldConfigCopy.MeasInfoList[i] != MeasInfoList[i])
                {
                    if (newValues == null)
                    {
                        newValues = new List<Tuple<ushort, AnyMeasType>>();
                    }
                    newValues.Add(new Tuple<ushort, AnyMeasType>(i, MeasInfoList[i].Copy()));
                }
            }

            return newValues;
        }

        /// <summary>
        /// Throws NullReferenceException when GlobalInfo is null.
        /// </summary>
        public string ToCSourceString(CustomMeasSystemData systemData)
        {
            var tab = "\t";
            var outputStr = new StringBuilder();

            // The mask keeps only the low 24 bits of FirmwareRevision.
            outputStr.AppendLine($"// This code was generated by TouchTools3 v{systemData.SoftwareVersion} on {DateTime.Now} for use with CustomMeas v{systemData.FirmwareRevision & 0xFFFFFF}");
            outputStr.AppendLine("#include \"API_CustomMeas.h\"");
            outputStr.AppendLine();

            outputStr.AppendLine("CustomMeasGlobalInfo_t GlobalInfo =\n{");
            outputStr.AppendLine($"{tab}.Enable = {(GlobalInfo.Enable ? 1 : 0)},");
            // Each 16-bit value is split into two bytes. For example, 1000 ms gives LSB 0xE8 and
            // MSB 0x03.
            outputStr.AppendLine($"{tab}.FrameMillisLSB = 0x{GlobalInfo.FrameMillis & 0xFF:X2}, // {GlobalInfo.FrameMillis} ms");
            outputStr.AppendLine($"{tab}.FrameMillisMSB = 0x{(GlobalInfo.FrameMillis >> 8) & 0xFF:X2},");
            outputStr.AppendLine($"{tab}.Persist = {(GlobalInfo.Persist ? 1 : 0)},");
            outputStr.AppendLine($"{tab}.Restore = {(GlobalInfo.Restore ? 1 : 0)},");
            outputStr.AppendLine($"{tab}.POR_Enable = {(GlobalInfo.POR_Enable ? 1 : 0)},");
            outputStr.AppendLine($"{tab}.LowPowerMode = {(GlobalInfo.LowPowerMode ? 1 : 0)},");
            outputStr.AppendLine("};");
            outputStr.AppendLine();

            outputStr.AppendLine($"CustomMeasGroupInfo_t GroupInfoArray[{GroupInfoList.Count}] =");
            outputStr.AppendLine("{");
            for (var i = 0; i < GroupInfoList.Count; i++)
            {
                outputStr.AppendLine($"{tab}{{ //Group {i}");
                outputStr.AppendLine($"{tab}{tab}.Mode = {(byte)GroupInfoList[i].Mode}, // {GroupInfoList[i].Mode}");
                var calValueByte = (byte)GroupInfoList[i].Calibration;
                // Bit 7 carries CalibrationEnabled, and the low bits carry the calibration value.
                if (GroupInfoList[i].CalibrationEnabled)
                    calValueByte |= 128;
                outputStr.AppendLine($"{tab}{tab}.Calibration = 0x{calValueByte:X}, // {GroupInfoList[i].Calibration}");
                outputStr.AppendLine($"{tab}{tab}.FrameBetweenCompsLSB = 0x{GroupInfoList[i].FramesBetweenComps & 0xFF:X}, // {GroupInfoList[i].FramesBetweenComps}");
                outputStr.AppendLine($"{tab}{tab}.FrameBetweenCompsMSB = 0x{(GroupInfoList[i].FramesBetweenComps >> 8) & 0xFF:X},");
                outputStr.AppendLine($"{tab}{tab}.NegativeThresholdLSB = 0x{GroupInfoList[i].NegativeThreshold & 0xFF:X}, // {GroupInfoList[i].NegativeThreshold}");
                outputStr.AppendLine($"{tab}{tab}.NegativeThresholdMSB = 0x{(GroupInfoList[i].NegativeThreshold >> 8) & 0xFF:X},");
                outputStr.AppendLine($"{tab}{tab}.SpeedThresholdLSB = 0x{GroupInfoList[i].SpeedThreshold & 0xFF:X}, // {GroupInfoList[i].SpeedThreshold}");
                outputStr.AppendLine($"{tab}{tab}.SpeedThresholdMSB = 0x{(GroupInfoList[i].SpeedThreshold >> 8) & 0xFF:X},");
                outputStr.AppendLine($"{tab}{tab}.ActivityThresholdLSB = 0x{GroupInfoList[i].ActivityThreshold & 0xFF:X}, // {GroupInfoList[i].ActivityThreshold}");
                outputStr.AppendLine($"{tab}{tab}.ActivityThresholdMSB = 0x{(GroupInfoList[i].ActivityThreshold >> 8) & 0xFF:X},");
                outputStr.AppendLine($"{tab}{tab}.ActivityTimeoutLSB = 0x{GroupInfoList[i].ActivityTimeout & 0xFF:X}, // {GroupInfoList[i].ActivityTimeout}");
                outputStr.AppendLine($"{tab}{tab}.ActivityTimeoutMSB = 0x{(GroupInfoList[i].ActivityTimeout >> 8) & 0xFF:X},");

                outputStr.AppendLine($"{tab}}},");
            }
            outputStr.AppendLine("};");
            outputStr.AppendLine();

            outputStr.AppendLine("CustomMeasInfo_t MeasInfoArray[] =");
            outputStr.AppendLine("{");
            for (var i = 0; i < MeasInfoList.Count; i++)
            {
                outputStr.AppendLine($"{tab}{{ // Measurement {i}");
                // Bit 7 is the enable flag, and it is ORed with the group index. An enabled
                // measurement in group 2 gives 0x82.
                outputStr.AppendLine($"{tab}{tab}.Control = 0x{((MeasInfoList[i].Enable ? 1 << 7 : 0) | MeasInfoList[i].GroupIndex):X2},");
                outputStr.AppendLine($"{tab}{tab}.ElectrodeStates =");
                outputStr.AppendLine($"{tab}{tab}{{");
                // Two electrode states go into each byte, with the even index in the low nibble.
                // Lines break every 8 bytes (16 states). The code reads index j + 1, so the array
                // length must be even.
                for (var j = 0; j < MeasInfoList[i].ElectrodeStates.Length; j += 2)
                {
                    if (j % 16 == 0)
                    {
                        outputStr.Append($"{tab}{tab}{tab}");
                    }
                    outputStr.Append($"0x{MeasInfoList[i].ElectrodeStates[j] | (MeasInfoList[i].ElectrodeStates[j + 1] << 4):X2}, ");
                    if (j % 16 == 14)
                    {
                        outputStr.AppendLine();
                    }
                }
                outputStr.AppendLine($"{tab}{tab}}},");
                outputStr.AppendLine($"{tab}{tab}.Gain = {MeasInfoList[i].GlobalGain},");
                outputStr.AppendLine($"{tab}{tab}.GlobalOffset = 0x{SbyteToByte(MeasInfoList[i].GlobalOffset):X}, // {MeasInfoList[i].GlobalOffset}");
                outputStr.AppendLine($"{tab}{tab}.ChannelOffsetMultiplier = {MeasInfoList[i].ChannelOffsetMultiplier},");
                outputStr.Append($"{tab}{tab}.ChannelOffsets = {{");
                for (var j = 0; j < MeasInfoList[i].ChannelOffsets.Length; j += 2)
                {
                    // Offsets are packed in pairs: the even index goes in the low nibble and the
                    // odd index in the high nibble. The array length must be even.
                    var chOffset = (byte)((SbyteToNibble(MeasInfoList[i].ChannelOffsets[j + 1]) << 4) | SbyteToNibble(MeasInfoList[i].ChannelOffsets[j]));
                    outputStr.Append($"0x{chOffset:X2}, ");
                }
                outputStr.AppendLine("},");
                outputStr.AppendLine($"{tab}{tab}.ToggleFrequency = {MeasInfoList[i].ToggleFrequency},");
                outputStr.AppendLine($"{tab}{tab}.ApertureLength = {MeasInfoList[i].ApertureLength},");
                outputStr.AppendLine($"{tab}{tab}.Waveform = {MeasInfoList[i].Waveform},");
                outputStr.AppendLine($"{tab}{tab}.ADCChannelMaskLSB = 0x{MeasInfoList[i].ADCMask & 0xFF:X2},");
                outputStr.AppendLine($"{tab}{tab}.ADCChannelMaskMSB = 0x{(MeasInfoList[i].ADCMask >> 8) & 0xFF:X2},");

                outputStr.AppendLine($"{tab}}},");
            }
            outputStr.AppendLine("};");

            return outputStr.ToString();
        }

        /// <summary>
        /// Encodes the value as a 4-bit sign-magnitude number: bit 3 is the sign and bits 0 to 2
        /// are the magnitude. For example, -3 gives 0xB. Magnitudes above 7 keep only their low 3
        /// bits, so 9 gives 0x1.
        /// </summary>
        private static byte SbyteToNibble(sbyte signedByte)
        {
            var isNeg = (byte)(signedByte < 0 ? (1 << 3) : 0x0);

            // The multiply is done in int, so -128 becomes 128 before the cast and does not wrap.
            var absValue = (byte)(signedByte < 0 ? signedByte * -1 : signedByte);

            return (byte)(isNeg | (absValue & 0x07));
        }

        /// <summary>
        /// Encodes the value as an 8-bit sign-magnitude number: bit 7 is the sign. For example, -5
        /// gives 0x85.
        /// </summary>
        private static byte SbyteToByte(sbyte value)
        {
            var res = (byte)Math.Abs((int)value);
            if (value < 0)
            {
                res |= 1 << 7;
            }
            return res;
        }
    }
}
