/*
 * Wraps one DataPipe sender for binding, in the same way as the receiver's view model. Address,
 * port, TTL and message type read and write straight through to Sender.SenderInfo. Enable starts
 * the sender with that same object, and Disable stops it. Each command raises IsEnabled
 * afterwards, because that value is read from the sender and is never stored here.
 */
using System;
using System.Windows.Input;
using Lanrilin.Common;
using Lanrilin.MVVM;
using DataPipe_MessageType = __DataPipe.DataPipe_MessageType;

namespace Lanrilin.App.DataPipe.ViewModels
{
    /// <summary>
    /// The sender's settings, edited in its SenderInfo, and Enable/Disable.
    /// </summary>
    public class DataPipeSenderViewModel : ViewModelBase
    {
        public DataPipe_Sender Sender { get; private set; }
        public Array MessageTypes { get { return Enum.GetValues(typeof(DataPipe_MessageType)); } }
        public ICommand EnableCommand { get; private set; }
        public ICommand DisableCommand { get; private set; }

        public DataPipeSenderViewModel()
        {
            Sender = new DataPipe_Sender("DataPipe Sender");
            // Passing Sender.SenderInfo means edits made before enabling are used. The predicates
            // allow Enable only while disabled, and Disable only while enabled.
            EnableCommand = new RelayCommand(p => { Sender.Enable(Sender.SenderInfo); OnPropertyChanged(nameof(IsEnabled)); }, p => !IsEnabled);
            DisableCommand = new RelayCommand(p => { Sender.Disable(); OnPropertyChanged(nameof(IsEnabled)); }, p => IsEnabled);
        }

        public bool IsEnabled { get { return Sender.IsEnabled; } }

        public string TargetIPAddress
        {
            get { return Sender.SenderInfo.TargetIPAddress; }
            set { Sender.SenderInfo.TargetIPAddress = value; OnPropertyChanged(nameof(TargetIPAddress)); }
        }

        public ushort TargetPort
        {
            get { return Sender.SenderInfo.TargetPort; }
            set { Sender.SenderInfo.TargetPort = value; OnPropertyChanged(nameof(TargetPort)); }
        }

        public int PacketTTL
        {
            get { return Sender.SenderInfo.PacketTTL; }
            // PacketTTL has no range check here; the int goes into SenderInfo as given.
            set { Sender.SenderInfo.PacketTTL = value; OnPropertyChanged(nameof(PacketTTL)); }
        }

        public DataPipe_MessageType MessageType
        {
            get { return Sender.SenderInfo.MessageType; }
            set { Sender.SenderInfo.MessageType = value; OnPropertyChanged(nameof(MessageType)); }
        }
    }
}
