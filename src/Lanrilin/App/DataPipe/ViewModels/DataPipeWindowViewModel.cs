using System;
using Lanrilin.Common;
using Lanrilin.MVVM;
using Lanrilin.QuickMeasView;

namespace Lanrilin.App.DataPipe.ViewModels
{
    /// <summary>
    /// The DataPipe window: a sender for the owner's live QuickMeasView packets and a receiver
    /// that hands the QuickMeasView packets it gets back to the owner.
    /// </summary>
    public class DataPipeWindowViewModel : ViewModelBase
    {
        public DataPipeSenderViewModel SenderVM { get; private set; }
        public DataPipeReceiverViewModel ReceiverVM { get; private set; }

        /// <summary>
        /// Raised on the receiver's thread for each QuickMeasView packet received.
        /// </summary>
        public event Action<QuickMeasViewPacket> QuickMeasViewPacketReceived = delegate { };

        public DataPipeWindowViewModel()
        {
            SenderVM = new DataPipeSenderViewModel();
            ReceiverVM = new DataPipeReceiverViewModel();
            ReceiverVM.Receiver.OnReceivedDataPipePacket += OnReceivedDataPipePacket;
        }

        /// <summary>
        /// Sends the packet while the sender is enabled; returns false otherwise.
        /// </summary>
        public bool Send(QuickMeasViewPacket Packet)
        {
            return SenderVM.Sender.Send(Packet);
        }

        /// <summary>
        /// Disables the sender and the receiver, for when the window goes away.
        /// </summary>
        public void Disable()
        {
            SenderVM.Sender.Disable();
            ReceiverVM.Receiver.Disable();
        }

        private void OnReceivedDataPipePacket(DataPipePacket ReceivedPacket)
        {
            QuickMeasViewPacket Packet = new QuickMeasViewPacket();
            if (ReceivedPacket.PacketObjectType == Packet.ObjectType && Packet.FromByteArray(ReceivedPacket.PacketObjectData))
                QuickMeasViewPacketReceived(Packet);
        }
    }
}
