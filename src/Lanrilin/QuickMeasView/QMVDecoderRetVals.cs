namespace Lanrilin.QuickMeasView
{
    /// <summary>
    /// The numeric values are part of the decoder's result contract, so reordering the members
    /// changes their meaning.
    /// </summary>
    public enum QMVDecoderRetVals
    {
        DecodeInProgress = 0,   // Decode has not complete
        SyncError = 1,          // Error in the library, packet does not cary QMV
        QMVPacketValid = 2,     // QMV Packet is valid and can show
    }
}
