using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Lanrilin.AnyMeas;
using Lanrilin.App.DataPipe.ViewModels;
using Lanrilin.App.Datalyzer;
using Lanrilin.Common.IoC;
using Lanrilin.Common.ViewModels;
using Lanrilin.MVVM;
using Lanrilin.QuickMeasView;
using Models;
using SYBERIO;

namespace ViewModels
{
    /// <summary>
    /// The device screen: connects to the controller, writes the project's changed settings to it,
    /// starts and stops measuring, and feeds the streamed packets to the live data views and the
    /// data log.
    /// </summary>
    public class DeviceInteractionViewModel : ViewModelBase
    {
        private const int ValuesPerMeas = 16;

        private readonly IFileIO _fileIO;
        private readonly IWindowsService _windowsService;
        private DataPipeWindowViewModel _dataPipeVM;
        private AnyMeasInterface _anyMeas;
        private ProjectModel _project;
        /// <summary>
        /// The settings last written to the controller; null after connecting, so the first start
        /// writes everything.
        /// </summary>
        private ProjectModel _writtenConfig;
        private bool _isMeasuring;
        private IList<DataPoint> _dataPoints = new List<DataPoint>();
        private readonly object _dataPointsLock = new object();
        private readonly FPSMonitor _fpsMonitor = new FPSMonitor();
        private RelayCommand _startCommand;
        private RelayCommand _stopCommand;
        private RelayCommand _dataPipeCommand;

        public DeviceInteractionViewModel(ISerialConnectionFactory connectionFactory, IFileIO fileIO, IWindowsService windowsService)
        {
            _fileIO = fileIO;
            _windowsService = windowsService;
            ConnectionVM = new ConnectionViewModel(connectionFactory);
            ConnectionVM.PropertyChanged += (sender, e) => { if (e.PropertyName == "Connection") OnConnectionChanged(); };
        }

        public ConnectionViewModel ConnectionVM { get; }

        public DataLogConfig DataLogConfigVM { get; } = new DataLogConfig();

        /// <summary>
        /// The 3D viewer; every live packet is shown in it while its window is open.
        /// </summary>
        public Datalyzer Datalyzer { get; } = new Datalyzer();

        /// <summary>
        /// The live data views shown on the screen; each gets every streamed data point.
        /// </summary>
        public ObservableCollection<IDataPointHandler> LiveDataViewModels { get; } = new ObservableCollection<IDataPointHandler>();

        public bool IsLoaded { get; set; }

        /// <summary>
        /// Streamed packets per second. Read by the view's refresh timer.
        /// </summary>
        public double FPS { get { return _fpsMonitor.FPS; } }

        /// <summary>
        /// Packets still to be written to the data log. Read by the view's refresh timer.
        /// </summary>
        public int LogMeasRemaining { get; private set; }

        /// <summary>
        /// The project whose settings are written on start; its measurements head the live data grid.
        /// </summary>
        public ProjectModel Project
        {
            get { return _project; }
            set { _project = value; UpdateLiveDataGrid(); OnPropertyChanged("Project"); }
        }

        public ICommand StartCommand
        {
            get { return _startCommand ?? (_startCommand = new RelayCommand(param => Start(), predicate => ConnectionVM.IsConnected)); }
        }

        public ICommand StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new RelayCommand(param => Stop(), predicate => ConnectionVM.IsConnected)); }
        }

        /// <summary>
        /// Opens the DataPipe window, which shares the live packets over UDP and shows the packets
        /// it receives.
        /// </summary>
        public ICommand DataPipeCommand
        {
            get { return _dataPipeCommand ?? (_dataPipeCommand = new RelayCommand(param => DataPipe_CreateWindow(), predicate => true)); }
        }

        /// <summary>
        /// Writes a settings change at once while measuring; otherwise it is written on the next start.
        /// </summary>
        public void OnMeasConfigChanged(object sender, EventArgs e)
        {
            if (_isMeasuring)
            {
                WriteChangedSettings();
            }
            // After the write, so the packets streamed under the old settings are already shown.
            UpdateLiveDataGrid();
        }

        public void DataPipe_DestroyWindow()
        {
            if (_dataPipeVM == null) return;
            _dataPipeVM.Disable();
            _windowsService.CloseWindow(_dataPipeVM);
            _dataPipeVM = null;
        }

        /// <summary>
        /// The pipes live on while the window is closed by hand, so reopening shows them again.
        /// </summary>
        private void DataPipe_CreateWindow()
        {
            if (_dataPipeVM == null)
            {
                _dataPipeVM = new DataPipeWindowViewModel();
                _dataPipeVM.QuickMeasViewPacketReceived += packet => ShowPacket(packet);
            }
            _windowsService.CloseWindow(_dataPipeVM);
            _windowsService.ShowWindow(_dataPipeVM, "DataPipe");
        }

        private void OnConnectionChanged()
        {
            _isMeasuring = false;
            _writtenConfig = null;
            _anyMeas = null;
            if (ConnectionVM.Connection != null)
            {
                _anyMeas = new AnyMeasInterface_ByteIO(ConnectionVM.Connection);
                _anyMeas.OnStreamData += OnStreamData;
            }
        }

        private void Start()
        {
            if (_anyMeas == null || _project == null) return;

            WriteChangedSettings();
            LogMeasRemaining = 0;
            if (!string.IsNullOrEmpty(DataLogConfigVM.Filename) && DataLogConfigVM.NumMeasurements > 0)
            {
                if (DataLogConfigVM.LogHeader)
                {
                    _fileIO.AppendString(DataLogConfigVM.Filename, (DataLogConfigVM.LogTimestamp ? "Timestamp," : "") + "Measurement,"
                        + string.Join(",", Enumerable.Range(0, ValuesPerMeas).Select(i => "Ch" + i)) + Environment.NewLine);
                }
                LogMeasRemaining = DataLogConfigVM.NumMeasurements;
            }
            _fpsMonitor.Reset();
            _isMeasuring = _anyMeas.StartAnyMeas();
        }

        private void Stop()
        {
            if (_anyMeas == null) return;

            _isMeasuring = false;
            _anyMeas.StopAnyMeas();
        }

        private void WriteChangedSettings()
        {
            var diffs = _project.GetDiffs(_writtenConfig);
            if (diffs != null)
            {
                foreach (var diff in diffs)
                {
                    _anyMeas.WriteAnyMeasArray(diff.Item1, diff.Item2);
                }
            }
            _writtenConfig = new ProjectModel(_project);
        }

        private void UpdateLiveDataGrid()
        {
            var headers = new List<MeasurementDescription>();
            if (_project != null)
            {
                for (int i = 0; i < _project.MeasInfoList.Count; i++)
                {
                    var measInfo = _project.MeasInfoList[i];
                    headers.Add(new MeasurementDescription
                    {
                        Name = "Meas " + i,
                        Status = !measInfo.Enable ? MeasurementStatusEnum.Disabled
                            : measInfo.ADCMask == 0 ? MeasurementStatusEnum.EnabledWithNoAdcs : MeasurementStatusEnum.Enabled
                    });
                }
            }
            lock (_dataPointsLock)
            {
                // The new grid shows only what is streamed from now on.
                _dataPoints = new List<DataPoint>();
                LiveDataViewModels.Clear();
                LiveDataViewModels.Add(new ProxLiveDataGridViewModel(headers));
            }
        }

        /// <summary>
        /// Runs on the link's receive thread: shows the packet, shares it over the DataPipe and
        /// writes it to the data log.
        /// </summary>
        private void OnStreamData(AnyMeasStreamData streamData)
        {
            QuickMeasViewPacket packet = ((AnyMeasStreamData_QMVData)streamData).QMVPacket;
            _fpsMonitor.FramePulse();
            var newPoints = ShowPacket(packet);
            _dataPipeVM?.Send(packet);

            if (LogMeasRemaining > 0)
            {
                _fileIO.AppendString(DataLogConfigVM.Filename, (DataLogConfigVM.LogTimestamp ? DateTime.Now.ToString("HH:mm:ss.fff") + "," : "")
                    + packet.PacketTypeID + "," + string.Join(",", newPoints.Select(point => point.Value)) + Environment.NewLine);
                LogMeasRemaining--;
            }
        }

        /// <summary>
        /// Each packet carries one measurement's values, one per ADC channel; the packet's type ID
        /// is the measurement index. Returns the packet's data points.
        /// </summary>
        private List<DataPoint> ShowPacket(QuickMeasViewPacket packet)
        {
            var newPoints = new List<DataPoint>();
            for (int x = 0; x < packet.NumXElements; x++)
            {
                newPoints.Add(new DataPoint { MapIndex = packet.PacketTypeID * ValuesPerMeas + x, Value = packet.Elements[x, 0] });
            }
            // The list is swapped, not changed, because the views read it from the UI thread.
            lock (_dataPointsLock)
            {
                _dataPoints = _dataPoints.Where(point => point.MapIndex / ValuesPerMeas != packet.PacketTypeID).Concat(newPoints).ToList();
                foreach (var handler in LiveDataViewModels.ToList())
                {
                    handler.UpdateDataPoints(_dataPoints);
                }
            }
            Datalyzer.UpdateGridValues(packet);
            return newPoints;
        }
    }
}
