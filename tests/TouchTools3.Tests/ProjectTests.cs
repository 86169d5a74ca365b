/*
 * Checks the CustomMeas project model and its editors: the byte layout of a measurement record,
 * ProjectModel diffs, and how ProjectViewModel, MeasInfoViewModel and the electrode view models
 * write edits into the model records. The editor tests count MeasConfigChanged or ConfigChanged
 * events, so each count pins down which setters raise a change and which, like a null selection,
 * write nothing. NewProject builds the view model from CustomMeasSystemData, whose lookup tables
 * the tests index for gains, offsets, modes and electrode states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Models;
using ViewModels;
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
            // The record is 25 bytes; the last two hold ADCMask 0x8001 low byte first.
            Assert.Equal(25, bytes.Length);
            Assert.Equal(0x82, bytes[0]);
            Assert.Equal(0x31, bytes[1]);
            Assert.Equal(0x85, bytes[10]);
            Assert.Equal(0x0B, bytes[12]);
            Assert.Equal(new byte[] { 0x01, 0x80 }, bytes.Skip(23).ToArray());

            // Starts with Enable false so the read must overwrite it rather than keep a default.
            var back = new AnyMeasInfo_MinozaCustomMeas { Enable = false };
            Assert.True(back.FromByteArray(bytes));
            back.ToByteArray(out byte[] again);
            Assert.Equal(bytes, again);
            Assert.Equal(-3, back.ChannelOffsets[0]);
            Assert.Equal(-5, back.GlobalOffset);
            // 24 bytes, one short, is refused.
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
            // The copy constructor must copy records deeply: the edits below change current only,
            // as the last assertion checks.
            var current = new ProjectModel(old);
            // No difference gives null, not an empty list.
            Assert.Null(current.GetDiffs(old));

            current.GroupInfoList[1].Mode = CapMode.Self_R2V;
            current.MeasInfoList[1].ElectrodeStates[5] = 1;
            current.MeasInfoList.RemoveAt(2);
            var diffs = current.GetDiffs(old);

            // Diffs pair a slot index with the record to write: group 1, measurement 1, and the
            // removed slot 2, which comes back as a record with Enable false.
            Assert.Equal(new ushort[] { 1, 1, 2 }, diffs.Select(d => d.Item1));
            Assert.IsType<AnyMeasGroupInfo_MinozaCustomMeas>(diffs[0].Item2);
            Assert.Equal(1, ((AnyMeasInfo_MinozaCustomMeas)diffs[1].Item2).ElectrodeStates[5]);
            Assert.False(((AnyMeasInfo_MinozaCustomMeas)diffs[2].Item2).Enable);
            Assert.Equal(0, old.MeasInfoList[1].ElectrodeStates[5]);
        }

        private static ProjectViewModel NewProject(out ProjectModel model, out CustomMeasSystemData data, Action onChange)
        {
            data = CustomMeasSystemData.GetSystemData();
            Assert.NotNull(data);
            model = new ProjectModel();
            // The model goes in by ref and the view model fills it; GroupEditReachesItsRecord
            // shows GroupInfoList sized to MaxNumGroups.
            var vm = new ProjectViewModel(ref model, data);
            // Every MeasConfigChanged calls onChange, which the tests use as a counter.
            vm.MeasConfigChanged += (s, e) => onChange();
            return vm;
        }

        [Fact]
        public void GlobalEditReachesTheModel()
        {
            int changes = 0;
            var vm = NewProject(out var model, out var data, () => changes++);
            vm.GlobalInfoViewModel.FrameMillis = 20;
            vm.GlobalInfoViewModel.LowPowerMode = true;
            Assert.Equal(20, model.GlobalInfo.FrameMillis);
            Assert.True(model.GlobalInfo.LowPowerMode);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void GroupEditReachesItsRecord()
        {
            int changes = 0;
            var vm = NewProject(out var model, out var data, () => changes++);
            Assert.Equal(data.MaxNumGroups, model.GroupInfoList.Count);
            Assert.Equal(1, vm.GroupInfoViewModels[1].Index);

            // ModeLUT entry 2 maps to Self_R2V; group 0 keeps the default Mutual.
            vm.GroupInfoViewModels[1].SelectedMode = data.ModeLUT[2];
            vm.GroupInfoViewModels[1].NegativeThreshold = -40;
            Assert.Equal(CapMode.Self_R2V, model.GroupInfoList[1].Mode);
            Assert.Equal(-40, model.GroupInfoList[1].NegativeThreshold);
            Assert.Equal(CapMode.Mutual, model.GroupInfoList[0].Mode);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MeasEditsReachTheRecord()
        {
            int changes = 0;
            var vm = NewProject(out var model, out var data, () => changes++);
            var meas = vm.MeasInfoViewModels[0];
            meas.SelectedGain = data.GainLUT[2];
            meas.SelectedOffset = data.GlobalOffsetLUT.First(o => o.Value == -1);
            meas.CH3 = data.ChannelOffsetLUT.First(o => o.Value == -2);
            meas.ADC5_Enable = true;
            meas.GroupIndex = 3;
            // A null waveform writes nothing, so six setters give five changes.
            meas.SelectedWaveform = null;

            var record = model.MeasInfoList[0];
            Assert.Equal(2, record.GlobalGain);
            Assert.Equal(-1, record.GlobalOffset);
            Assert.Equal(-1, meas.SelectedOffset.Value);
            Assert.Equal(-2, record.ChannelOffsets[3]);
            // ADC5_Enable sets bit 5 only: 1 << 5 is 32, as the mask started at 0.
            Assert.Equal(1 << 5, record.ADCMask);
            Assert.Equal(3, record.GroupIndex);
            Assert.Equal(5, changes);
        }

        [Fact]
        public void SettingsThatDifferReadBlankUntilAValueIsPicked()
        {
            // The several-rows editor: a fresh record whose settings the selected rows do not share.
            var record = new AnyMeasInfo_MinozaCustomMeas { GlobalGain = 2 };
            // The view model wraps the record passed by ref and writes straight into it.
            var meas = new MeasInfoViewModel(ref record, CustomMeasSystemData.GetSystemData());
            int changes = 0;
            var changed = new List<string>();
            meas.ConfigChanged += (s, e) => changes++;
            meas.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            var gain = meas.SelectedGain;
            var offset = meas.CH0;
            // Null means the rows differ: the editor blanks the value but changes nothing, so no
            // ConfigChanged is raised.
            meas.SelectedGain = null;
            meas.ADC7_Enable = null;
            meas.CH0 = null;
            Assert.Null(meas.SelectedGain);
            Assert.Null(meas.ADC7_Enable);
            Assert.Null(meas.CH0);
            Assert.Equal(0, changes);

            // Picking the values shown before writes them, so the view copies them to every row.
            changed.Clear();
            meas.SelectedGain = gain;
            // ADC7_Enable raises ADCMask and then ADC7_Enable, and false still counts as a pick
            // although the bit was already clear.
            meas.ADC7_Enable = false;
            meas.CH0 = offset;
            Assert.Same(gain, meas.SelectedGain);
            Assert.Equal(false, meas.ADC7_Enable);
            Assert.Same(offset, meas.CH0);
            // Gain 2 picked again leaves GlobalGain at 2.
            Assert.Equal(2, record.GlobalGain);
            Assert.Equal(3, changes);
            Assert.Equal(new[] { "SelectedGain", "ADCMask", "ADC7_Enable", "CH0" }, changed);
        }

        [Fact]
        public void ElectrodeStateStepSetsStateAndAdc()
        {
            int changes = 0;
            var vm = NewProject(out var model, out var data, () => changes++);
            var meas = vm.MeasInfoViewModels[0];
            object changedElectrode = null;
            meas.ElectrodeStateChanged += (s, e) => changedElectrode = s;

            // One wheel notch up, as MouseWheelNumericBox steps it.
            var electrode = meas.ElectrodeStateViewModels[4];
            // sense is the LUT index of the sense state; one step up from the current state lands
            // on it.
            int sense = data.ElectrodeStatesLUT.FindIndex(entry => entry.IsSense);
            electrode.SelectedState = electrode.SupportedStates[electrode.SupportedStates.IndexOf(electrode.SelectedState) + 1];
            Assert.Equal(sense, model.MeasInfoList[0].ElectrodeStates[4]);
            Assert.Equal(true, meas.ADC4_Enable);
            // The event sender is the electrode index boxed as an int.
            Assert.Equal(4, changedElectrode);
            Assert.Equal(1, changes);

            // A row set by index, as the multi-row edit does, leaves the sense state and its ADC.
            meas.ElectrodeStateViewModels[4].SelectedStateIndex = sense + 1;
            Assert.Equal(sense + 1, model.MeasInfoList[0].ElectrodeStates[4]);
            Assert.Equal(0, model.MeasInfoList[0].ADCMask);

            // A blank state (rows that differ) writes nothing.
            meas.ElectrodeStateViewModels[4].SelectedState = null;
            Assert.Equal(sense + 1, model.MeasInfoList[0].ElectrodeStates[4]);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void CopyDeleteAndAddKeepTheirLimits()
        {
            int changes = 0;
            var vm = NewProject(out var model, out var data, () => changes++);
            vm.MeasInfoViewModels[0].GroupIndex = 2;

            // The copy lands at index 1, is selected and keeps group 2.
            vm.CopyMeasCommand.Execute(new List<object> { vm.MeasInfoViewModels[0] });
            Assert.Equal(2, model.MeasInfoList.Count);
            Assert.Equal(1, vm.SelectedMeasInfoIndex);
            Assert.Equal(2, model.MeasInfoList[1].GroupIndex);
            vm.MeasInfoViewModels[1].CH0 = data.ChannelOffsetLUT.First(o => o.Value == 3);
            // The copy's offsets are its own: editing it leaves the original at 0.
            Assert.Equal(0, model.MeasInfoList[0].ChannelOffsets[0]);

            // Deleting every row is refused; at least one row must remain.
            Assert.False(vm.DeleteMeasInfoCommand.CanExecute(vm.MeasInfoViewModels.Cast<object>().ToList()));
            var selection = new List<object> { vm.MeasInfoViewModels[0] };
            Assert.True(vm.DeleteMeasInfoCommand.CanExecute(selection));
            vm.DeleteMeasInfoCommand.Execute(selection);
            // The row left is the copy, still holding offset 3.
            Assert.Equal(3, model.MeasInfoList.Single().ChannelOffsets[0]);

            // Copies may fill the last free slot, and no more.
            while (vm.MeasInfoViewModels.Count < data.MaxNumMeas - 1)
                vm.AddMeasCommand.Execute(null);
            // With MaxNumMeas − 1 rows, copying one row fills the last slot, while copying two
            // would overflow.
            Assert.True(vm.CopyMeasCommand.CanExecute(new List<object> { vm.MeasInfoViewModels[0] }));
            Assert.False(vm.CopyMeasCommand.CanExecute(vm.MeasInfoViewModels.Take(2).Cast<object>().ToList()));

            while (vm.AddMeasCommand.CanExecute(null))
                vm.AddMeasCommand.Execute(null);
            Assert.Equal(data.MaxNumMeas, model.MeasInfoList.Count);
            Assert.Equal(data.MaxNumMeas, vm.MeasInfoViewModels.Count);
            // The expected count is the four earlier edits (group, copy, CH0, delete) plus one per
            // add: going from one row to MaxNumMeas takes MaxNumMeas − 1 adds.
            Assert.Equal(4 + data.MaxNumMeas - 1, changes);
        }
    }
}
