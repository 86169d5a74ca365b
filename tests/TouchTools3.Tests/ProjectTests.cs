using System.Linq;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Models;
using Xunit;

namespace TouchTools3.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void MeasInfoSurvivesByteRoundTrip()
        {
            var info = new AnyMeasInfo_MinozaCustomMeas
            {
                Enable = true, GroupIndex = 2, GlobalGain = 1, GlobalOffset = -5, ChannelOffsetMultiplier = 2,
                ToggleFrequency = 3, ApertureLength = 4, Waveform = 1, ADCMask = 0x8001
            };
            info.ElectrodeStates[0] = 1;
            info.ElectrodeStates[1] = 3;
            info.ChannelOffsets[0] = -3;
            info.ChannelOffsets[15] = 2;

            info.ToByteArray(out byte[] bytes);
            Assert.Equal(25, bytes.Length);
            Assert.Equal(0x82, bytes[0]);
            Assert.Equal(0x31, bytes[1]);
            Assert.Equal(0x85, bytes[10]);
            Assert.Equal(0x0B, bytes[12]);
            Assert.Equal(new byte[] { 0x01, 0x80 }, bytes.Skip(23).ToArray());

            var back = new AnyMeasInfo_MinozaCustomMeas { Enable = false };
            Assert.True(back.FromByteArray(bytes));
            back.ToByteArray(out byte[] again);
            Assert.Equal(bytes, again);
            Assert.Equal(-3, back.ChannelOffsets[0]);
            Assert.Equal(-5, back.GlobalOffset);
            Assert.False(back.FromByteArray(new byte[24]));
        }

        [Fact]
        public void GetDiffsReportsExactlyTheChangedSlots()
        {
            var old = new ProjectModel { GlobalInfo = new AnyMeasGlobalInfo_MinozaCustomMeas() };
            old.GroupInfoList.Add(new AnyMeasGroupInfo_MinozaCustomMeas());
            old.GroupInfoList.Add(new AnyMeasGroupInfo_MinozaCustomMeas());
            old.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas());
            old.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas());
            old.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas());
            var current = new ProjectModel(old);
            Assert.Null(current.GetDiffs(old));

            current.GroupInfoList[1].Mode = CapMode.Self_R2V;
            current.MeasInfoList[1].ElectrodeStates[5] = 1;
            current.MeasInfoList.RemoveAt(2);
            var diffs = current.GetDiffs(old);

            Assert.Equal(new ushort[] { 1, 1, 2 }, diffs.Select(d => d.Item1));
            Assert.IsType<AnyMeasGroupInfo_MinozaCustomMeas>(diffs[0].Item2);
            Assert.Equal(1, ((AnyMeasInfo_MinozaCustomMeas)diffs[1].Item2).ElectrodeStates[5]);
            Assert.False(((AnyMeasInfo_MinozaCustomMeas)diffs[2].Item2).Enable);
            Assert.Equal(0, old.MeasInfoList[1].ElectrodeStates[5]);
        }

        [Fact]
        public void ShippedSystemDataLoads()
        {
            var data = CustomMeasSystemData.GetSystemData();
            Assert.NotNull(data);
            Assert.True(data.MaxNumMeas > 1);
            Assert.Contains(data.ElectrodeStatesLUT, e => e.IsSense && e.IsSupported);
        }
    }
}
