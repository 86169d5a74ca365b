using System;
using System.Windows.Input;
using Lanrilin.MVVM;
using __DataPipe;

namespace Lanrilin.App.Datalyzer.ViewModels
{
    /// <summary>
    /// The viewer window: camera presets, the grid and contact DataPipe settings, and closing.
    /// The window's DatalyzerView shows this same view model.
    /// </summary>
    public class DatalyzerWindowViewModel : DatalyzerViewModel
    {
        public event Action RequestClose = delegate { };

        public ICommand CameraViewCommand { get; private set; }
        public ICommand GridDataPipeConfigCommand { get; private set; }
        public ICommand ContactDataPipeConfigCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        public DatalyzerWindowViewModel(Datalyzer datalyzer) : base(datalyzer)
        {
            // The parameter names a DatalyzerConfig.CameraView preset: Top, Bottom, Front, Back,
            // Left or Right.
            CameraViewCommand = new RelayCommand(p => typeof(DatalyzerConfig.CameraView).GetMethod((string)p).Invoke(null, new object[] { datalyzer.datalyzerConfig }), null);
            GridDataPipeConfigCommand = new RelayCommand(p => EditDataPipeConfig(ref datalyzer.datalyzerConfig.GridDataPipeConfig), null);
            ContactDataPipeConfigCommand = new RelayCommand(p => EditDataPipeConfig(ref datalyzer.datalyzerConfig.ContactDataPipeConfig), null);
            CloseCommand = new RelayCommand(p => RequestClose(), null);
        }

        private void EditDataPipeConfig(ref DataPipe_ConfigInfo ConfigInfo)
        {
            if (new DataPipeConfig().ShowConfigDialog(ref ConfigInfo))
                OnConfigChanged();
        }
    }
}
