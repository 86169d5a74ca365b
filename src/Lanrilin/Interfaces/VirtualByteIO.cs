/*
 * An in-memory IByteIO: sends go to the delegate given at construction, and InjectBytes raises
 * injected bytes to onBytesReceived subscribers.
 */
using Lanrilin.Interfaces;

namespace Lanrilin.Interfaces {

    public class VirtualByteIO : IByteIO {

        public event System.Action<byte[]> onBytesReceived;
        public delegate bool SendBytesTarget(byte[] bytes);
        
        private SendBytesTarget sendBytesTarget;

        public VirtualByteIO(SendBytesTarget sendBytesTarget) {
            this.sendBytesTarget = sendBytesTarget;
        }

        ~VirtualByteIO() { }

        public void InjectBytes(byte[] bytes) {
            // Copying to a local keeps an unsubscribe between the check and the call from causing
            // a null invocation.
            System.Action<byte[]> handler = onBytesReceived;
            if(handler != null) {
                handler(bytes);
            }
        }
        
        public bool SendBytes(byte[] bytesToSend) {
            // With no target, sends report failure rather than throwing.
            if(sendBytesTarget == null) {
                return false;
            }

            return sendBytesTarget(bytesToSend);
        }
        
    }

}
