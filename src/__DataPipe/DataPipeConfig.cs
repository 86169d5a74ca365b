/*
 * Holds the serializable pipe settings, with both enable flags false and fresh sender and receiver
 * settings by default, and shows the modal settings dialog on its own thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace __DataPipe
{
[System.Serializable]
public class DataPipe_ConfigInfo
{
    public bool bSendEnabled;
    public bool bReceiveEnabled;

    public DataPipe_SenderInfo   SenderInfo;
    public DataPipe_ReceiverInfo ReceiverInfo;
    public DataPipe_ConfigInfo()
    {
        bSendEnabled = false;
        bReceiveEnabled = false;
        SenderInfo = new DataPipe_SenderInfo();
        ReceiverInfo = new DataPipe_ReceiverInfo();
    }
}

public class DataPipeConfig
{
    private DialogResult ConfigDlgRetVal = DialogResult.None;
    /// <summary>
    /// Runs the dialog on a new STA thread, which Windows Forms dialogs need, and blocks until it
    /// closes; Join also makes the worker's result visible here. Returns true only for OK.
    /// </summary>
    public bool ShowConfigDialog(ref DataPipe_ConfigInfo ConfigInfoIn)
    {
        Thread MyThread = new Thread(new ParameterizedThreadStart(DataPipeConfigThreadProc));
        MyThread.SetApartmentState(ApartmentState.STA);
        MyThread.Start(ConfigInfoIn);
        MyThread.Join();
        
		return (ConfigDlgRetVal == DialogResult.OK) ? true : false;
    }
    public void DataPipeConfigThreadProc(Object Param1)
    { 
        DataPipe_ConfigInfo ConfigInfoIn = (DataPipe_ConfigInfo)Param1;
        DataPipeConfigForm dlg = new DataPipeConfigForm(ConfigInfoIn);
        ConfigDlgRetVal = dlg.ShowDialog();
    }

}

}
