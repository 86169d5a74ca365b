/*
 * Wraps one DataPipe receiver for binding. The address, port and message type properties read and
 * write straight through to Receiver.ReceiverInfo. The two commands turn the receiver on with that
 * same info object, or turn it off. After each switch IsEnabled is raised again, because it is
 * read live from the receiver and has no change notice of its own.
 */
using System;
using System.Windows.Input;
using Lanrilin.Common;
using Lanrilin.MVVM;
using DataPipe_MessageType = __DataPipe.DataPipe_MessageType;

namespace Lanrilin.App.DataPipe.ViewModels
{
    /// <summary>
    /// The receiver's settings, edited in its ReceiverInfo, and Enable/Disable.
    /// </summary>
    public class DataPipeReceiverViewModel : ViewModelBase
    {
        public DataPipe_Receiver Receiver { get; private set; }
        /// <summary>
        /// A fresh array of the enum values on each read, used as the item list for the message
        /// type picker.
        /// </summary>
        public Array MessageTypes { get { return Enum.GetValues(typeof(DataPipe_MessageType)); } }
        public ICommand EnableCommand { get; private set; }
        public ICommand DisableCommand { get; private set; }

        public DataPipeReceiverViewModel()
        {
            Receiver = new DataPipe_Receiver("DataPipe Receiver");
            // Enable is given the receiver's own ReceiverInfo, so the values set through the
            // properties below are the ones it starts with. The can-execute checks mean only one
            // of the two commands is available at a time.
            EnableCommand = new RelayCommand(p => { Receiver.Enable(Receiver.ReceiverInfo); OnPropertyChanged(nameof(IsEnabled)); }, p => !IsEnabled);
            DisableCommand = new RelayCommand(p => { Receiver.Disable(); OnPropertyChanged(nameof(IsEnabled)); }, p => IsEnabled);
        }

        public bool IsEnabled { get { return Receiver.IsEnabled; } }

        public string TargetIPAddress
        {
            get { return Receiver.ReceiverInfo.TargetIPAddress; }
            // The new value goes into the same info object that Enable was given.
            set { Receiver.ReceiverInfo.TargetIPAddress = value; OnPropertyChanged(nameof(TargetIPAddress)); }
        }

        public ushort TargetPort
        {
            get { return Receiver.ReceiverInfo.TargetPort; }
            set { Receiver.ReceiverInfo.TargetPort = value; OnPropertyChanged(nameof(TargetPort)); }
        }

        public DataPipe_MessageType MessageType
        {
            get { return Receiver.ReceiverInfo.MessageType; }
            set { Receiver.ReceiverInfo.MessageType = value; OnPropertyChanged(nameof(MessageType)); }
        }
    }
}
