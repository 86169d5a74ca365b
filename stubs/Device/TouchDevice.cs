// Stand-in for the touch controller: answers AnyMeas, ExtAccess and Borax bootloader frames and streams QuickMeasView packets.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrilin.AnyMeas;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.Bootloader;
using Lanrilin.Checksums;
using Lanrilin.Common;
using Lanrilin.ExtAccess;
using Lanrilin.Interfaces;
using static Lanrilin.Common.CmdInterface;

namespace DeviceStandIn
{
    /// <summary>
    /// A plain device model, not firmware. Commands are decoded with the project's own frame
    /// classes; replies and stream packets go back on one receive thread, as from a serial port.
    /// </summary>
    public class TouchDevice
    {
        public const ushort AppSentinel = 0x6D49;
        public const ushort BootloaderSentinel = 0x4C42;
        private const byte ChecksumErrorCode = 1; // the same in all three protocols
        private const ushort DefaultFrameMillis = 10;
        private const int ChannelsPerMeas = 16;

        /// <summary>
        /// One protocol on the link: its decoder, its command handler, and the transaction ID of
        /// the frame being decoded (for the checksum error answer).
        /// </summary>
        private class Protocol
        {
            public CmdInterface Frames;
            public Func<CmdRespPacket, CmdRespPacket> Answer;
            public int FrameBytes;
            public byte TransactionID;
        }

        /// <summary>
        /// One region of the bootloader's image.
        /// </summary>
        private class Region
        {
            public uint Offset;
            public uint Checksum;
            public byte[] Data;
        }

        private readonly object _lock = new object();
        private readonly Protocol[] _protocols;
        private VirtualByteIO _io;
        private BlockingCollection<byte[]> _outbox;

        // AnyMeas
        private byte[] _interfaceInfo;
        private Dictionary<int, byte[]> _arrays = new Dictionary<int, byte[]>();
        private byte[] _savedInterfaceInfo;
        private Dictionary<int, byte[]> _savedArrays;
        private Timer _streamTimer;
        private int _frameCount;

        // Memory seen through ExtAccess and the bootloader's READ_MEM
        private readonly Dictionary<uint, byte> _memory = new Dictionary<uint, byte>();

        // Bootloader
        private bool _inBootloader;
        private bool _imageValid = true;
        private ErrorCodes _lastError;
        private Region[] _regions = new Region[0];
        private uint _readAddress;
        private byte[] _readData = new byte[0];

        public TouchDevice()
        {
            _protocols = new[]
            {
                new Protocol { Frames = new AnyMeasCmdInterface(), Answer = AnswerAnyMeas },
                new Protocol { Frames = new ExtAccessCmdInterface(), Answer = AnswerExtAccess },
                new Protocol { Frames = new BoraxBootloaderCmdInterface(), Answer = AnswerBootloader },
            };
            new AnyMeasInterfaceInfo().ToByteArray(out _interfaceInfo);

            var sysInfo = new SysInfoROConfig { HardwareId = 0x10, FirmwareId = 0x01, VendorId = 0x0001, ProductId = 0x0003, VersionId = 0x0100, FirmwareRevision = 1 };
            sysInfo.ToByteArray(out byte[] sysInfoBytes, ByteOrder.LittleEndian);
            WriteMemory(sysInfo.ExtAccessAddress, sysInfoBytes);
        }

        #region Link

        internal VirtualByteIO Connect()
        {
            lock (_lock)
            {
                VirtualByteIO io = null;
                io = new VirtualByteIO(bytes => Receive(io, bytes));
                var outbox = new BlockingCollection<byte[]>();
                new Thread(() =>
                {
                    foreach (byte[] bytes in outbox.GetConsumingEnumerable())
                        io.InjectBytes(bytes);
                }) { IsBackground = true }.Start();
                _outbox?.CompleteAdding();
                _io = io;
                _outbox = outbox;
                return io;
            }
        }

        internal bool Disconnect(IByteIO connection)
        {
            lock (_lock)
            {
                if (connection == null || connection != _io)
                    return false;
                StopStream();
                _outbox.CompleteAdding();
                _io = null;
                return true;
            }
        }

        /// <summary>
        /// Bytes sent on a link that is no longer connected are lost; the write itself succeeds,
        /// as on a serial port with nothing listening.
        /// </summary>
        private bool Receive(VirtualByteIO io, byte[] bytes)
        {
            lock (_lock)
            {
                if (io != _io)
                    return true;
                foreach (byte b in bytes)
                {
                    foreach (Protocol protocol in _protocols)
                    {
                        DecoderRetVals ret = protocol.Frames.ByteStreamToReponse(b, out CmdRespPacket packet);
                        protocol.FrameBytes = ret == DecoderRetVals.DecodeInProgress ? protocol.FrameBytes + 1 : 0;
                        if (protocol.FrameBytes == 5)
                            protocol.TransactionID = b;

                        CmdRespPacket reply = null;
                        if (ret == DecoderRetVals.PacketValid)
                        {
                            reply = protocol.Answer(packet);
                            reply.TransactionID = packet.TransactionID;
                        }
                        else if (ret == DecoderRetVals.ChecksumError)
                        {
                            reply = Reply(ChecksumErrorCode);
                            reply.TransactionID = protocol.TransactionID;
                        }
                        if (reply != null && protocol.Frames.CmdToByteArray(reply, out byte[] frame))
                            _outbox.Add(frame);
                    }
                }
                return true;
            }
        }

        private static CmdRespPacket Reply(byte code, byte[] data = null)
        {
            return new CmdRespPacket { CmdResp = code, Data = data, NumDataBytes = (ushort)(data?.Length ?? 0) };
        }

        #endregion

        #region AnyMeas

        private static int ArrayKey(byte[] data)
        {
            return (data[0] << 16) | data[1] | (data[2] << 8);
        }

        private CmdRespPacket AnswerAnyMeas(CmdRespPacket cmd)
        {
            byte[] data = cmd.Data;
            switch (cmd.CmdResp)
            {
                case 0: // ReadInterfaceInfo
                    return Reply((byte)AnyMeasCmdInterface.Responses.Success, _interfaceInfo);
                case 1: // WriteInterfaceInfo
                    _interfaceInfo = data;
                    break;
                case 2: // StartAnyMeas
                    StartStream();
                    break;
                case 3: // StopAnyMeas
                    StopStream();
                    break;
                case 4: // SaveAnyMeasState
                    _savedInterfaceInfo = _interfaceInfo;
                    _savedArrays = new Dictionary<int, byte[]>(_arrays);
                    break;
                case 5: // RestoreAnyMeasState
                    if (_savedArrays == null)
                        return Reply((byte)AnyMeasCmdInterface.Responses.StorageEmpty);
                    _interfaceInfo = _savedInterfaceInfo;
                    _arrays = new Dictionary<int, byte[]>(_savedArrays);
                    break;
                case 6: // ReadArray
                    if (!_arrays.TryGetValue(ArrayKey(data), out byte[] array))
                        return Reply((byte)AnyMeasCmdInterface.Responses.InvalidOperand);
                    return Reply((byte)AnyMeasCmdInterface.Responses.Success, array);
                case 7: // WriteArray
                    _arrays[ArrayKey(data)] = data.Skip(3).ToArray();
                    break;
                default:
                    return Reply((byte)AnyMeasCmdInterface.Responses.InvalidOperand);
            }
            return Reply((byte)AnyMeasCmdInterface.Responses.Success);
        }

        /// <summary>
        /// The frame period is the global record's FrameMillis (bytes 1-2) once one is written.
        /// </summary>
        private void StartStream()
        {
            StopStream();
            int period = DefaultFrameMillis;
            if (_arrays.TryGetValue((int)AnyMeasArrayTypes.MinozaCustomMeas_GlobalInfo << 16, out byte[] global) && global.Length >= 3)
                period = Math.Max(1, global[1] | (global[2] << 8));
            _streamTimer = new Timer(state => StreamFrame(), null, period, period);
        }

        private void StopStream()
        {
            _streamTimer?.Dispose();
            _streamTimer = null;
        }

        /// <summary>
        /// One QuickMeasView packet per enabled measurement record: type ID the measurement
        /// index, one value per ADC channel along X.
        /// </summary>
        private void StreamFrame()
        {
            lock (_lock)
            {
                if (_streamTimer == null)
                    return;
                _frameCount++;
                foreach (var array in _arrays.Where(a => (a.Key >> 16) == (int)AnyMeasArrayTypes.MinozaCustomMeas_MeasInfo).OrderBy(a => a.Key))
                {
                    var meas = new AnyMeasInfo_MinozaCustomMeas();
                    if (!meas.FromByteArray(array.Value) || !meas.Enable)
                        continue;
                    short[] values = Enumerable.Range(0, ChannelsPerMeas).Select(channel => (short)(1000 * meas.GroupIndex + 10 * channel + _frameCount % 10)).ToArray();
                    _outbox.Add(QuickMeasViewFrame((ushort)array.Key, values));
                }
            }
        }

        /// <summary>
        /// The frame QuickMeasViewDecoder reads: ID, type ID, NumX, NumY, Fletcher16 of the
        /// first ten bytes, the elements, the footer; all little-endian.
        /// </summary>
        public static byte[] QuickMeasViewFrame(ushort typeID, short[] values)
        {
            var frame = new List<byte> { 0x72, 0xdb, 0x55, 0xaa, (byte)typeID, (byte)(typeID >> 8), (byte)values.Length, (byte)(values.Length >> 8), 1, 0 };
            ushort checksum = Fletcher16.GenChecksum(frame.ToArray(), 0, 10);
            frame.Add((byte)checksum);
            frame.Add((byte)(checksum >> 8));
            foreach (short value in values)
            {
                frame.Add((byte)value);
                frame.Add((byte)(value >> 8));
            }
            frame.AddRange(new byte[] { 0x61, 0xca, 0x66, 0xbb });
            return frame.ToArray();
        }

        #endregion

        #region Memory (ExtAccess)

        private byte[] ReadMemory(uint address, int length)
        {
            return Enumerable.Range(0, length).Select(i => _memory.TryGetValue(address + (uint)i, out byte b) ? b : (byte)0).ToArray();
        }

        private void WriteMemory(uint address, IEnumerable<byte> bytes)
        {
            foreach (byte b in bytes)
                _memory[address++] = b;
        }

        private CmdRespPacket AnswerExtAccess(CmdRespPacket cmd)
        {
            uint address = BitConverter.ToUInt32(cmd.Data, 0);
            ushort length = BitConverter.ToUInt16(cmd.Data, 4);
            switch (cmd.CmdResp)
            {
                case 0: // Read
                    return Reply((byte)ExtAccessCmdInterface.Responses.Success, ReadMemory(address, length));
                case 1: // Write
                    WriteMemory(address, cmd.Data.Skip(6).Take(length));
                    return Reply((byte)ExtAccessCmdInterface.Responses.Success);
            }
            return Reply((byte)ExtAccessCmdInterface.Responses.InvalidOperand);
        }

        #endregion

        #region Bootloader

        /// <summary>
        /// Running firmware answers only GET_STATUS, READ_MEM, RESET and INVOKE_BL. Each command
        /// sets LastError; a command that fails answers FAILURE.
        /// </summary>
        private CmdRespPacket AnswerBootloader(CmdRespPacket cmd)
        {
            byte[] data = cmd.Data;
            byte command = cmd.CmdResp;
            if (command == 9) // GET_STATUS
                return Reply((byte)BoraxBootloaderCmdInterface.Responses.SUCCESS, Status());
            if (!_inBootloader && command != 3 && command != 6 && command != 8)
                return Reply((byte)BoraxBootloaderCmdInterface.Responses.FAILURE);

            _lastError = ErrorCodes.NV_err_none;
            switch (command)
            {
                case 0: // WRITE
                    uint offset = BitConverter.ToUInt32(data, 0);
                    int length = (int)BitConverter.ToUInt32(data, 4);
                    Region region = _regions.FirstOrDefault(r => r != null && offset >= r.Offset && offset + length <= r.Offset + r.Data.Length);
                    if (region == null)
                        _lastError = ErrorCodes.NV_err_offset_out_of_range;
                    else
                        Array.Copy(data, 8, region.Data, offset - region.Offset, length);
                    break;
                case 1: // FLUSH: writes are kept at once
                    break;
                case 2: // VALIDATE
                    _imageValid = _regions.All(r => r != null && Fletcher32.GenChecksum(r.Data, 0, (uint)r.Data.Length) == r.Checksum);
                    if (!_imageValid)
                        _lastError = ErrorCodes.NV_err_chksum_mismatch;
                    break;
                case 3: // RESET: a valid image starts, otherwise the bootloader stays
                    StopStream();
                    _inBootloader = !_imageValid;
                    break;
                case 4: // FORMAT_IMAGE
                    _regions = new Region[data[1]];
                    _imageValid = false;
                    break;
                case 5: // FORMAT_REGION
                    if (data[0] >= _regions.Length)
                        _lastError = ErrorCodes.NV_err_sector_out_of_range;
                    else
                        _regions[data[0]] = new Region { Offset = BitConverter.ToUInt32(data, 1), Data = new byte[BitConverter.ToUInt32(data, 5)], Checksum = BitConverter.ToUInt32(data, 9) };
                    break;
                case 6: // INVOKE_BL
                    StopStream();
                    _inBootloader = true;
                    break;
                case 8: // READ_MEM: the data comes back with the next status
                    _readAddress = BitConverter.ToUInt32(data, 0);
                    _readData = ReadMemory(_readAddress, BitConverter.ToUInt16(data, 4));
                    break;
                default:
                    _lastError = ErrorCodes.NV_err_cmd_unknown;
                    break;
            }
            return Reply((byte)(_lastError == ErrorCodes.NV_err_none ? BoraxBootloaderCmdInterface.Responses.SUCCESS : BoraxBootloaderCmdInterface.Responses.FAILURE));
        }

        /// <summary>
        /// Status reply, version 7 layout: sentinel, version, last error, flags (bits 1-2 active
        /// image, bit 4 image valid), then the last read: address, count, data and the Fletcher16
        /// of those three.
        /// </summary>
        private byte[] Status()
        {
            ushort sentinel = _inBootloader ? BootloaderSentinel : AppSentinel;
            var status = new List<byte> { (byte)sentinel, (byte)(sentinel >> 8), 7, (byte)_lastError, (byte)(_imageValid ? 0x12 : 0x00) };
            var read = new List<byte>(BitConverter.GetBytes(_readAddress));
            read.AddRange(BitConverter.GetBytes((ushort)_readData.Length));
            read.AddRange(_readData);
            status.AddRange(read);
            status.AddRange(BitConverter.GetBytes(Fletcher16.GenChecksum(read.ToArray(), 0, (uint)read.Count)));
            return status.ToArray();
        }

        #endregion
    }
}
