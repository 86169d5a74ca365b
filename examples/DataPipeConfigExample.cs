// Example for the DataPipe config dialog (a WinForms library control): opens it and prints the settings it returns.
using System;
using __DataPipe;

class DataPipeConfigExample
{
    static void Main()
    {
        DataPipe_ConfigInfo config = new DataPipe_ConfigInfo();
        bool ok = new DataPipeConfig().ShowConfigDialog(ref config);

        Console.WriteLine("Dialog result: " + (ok ? "OK" : "Cancel"));
        Console.WriteLine("Send:    " + (config.bSendEnabled ? "enabled " : "disabled") + " " + config.SenderInfo.MessageType + " " + config.SenderInfo.TargetIPAddress + ":" + config.SenderInfo.TargetPort + " TTL " + config.SenderInfo.PacketTTL);
        Console.WriteLine("Receive: " + (config.bReceiveEnabled ? "enabled " : "disabled") + " " + config.ReceiverInfo.MessageType + " " + config.ReceiverInfo.TargetIPAddress + ":" + config.ReceiverInfo.TargetPort);
    }
}
