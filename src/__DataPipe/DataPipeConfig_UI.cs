/*
 * Provides the settings editor: a user control with sender and receiver address, port and TTL
 * fields plus enable/disable toggles, and a dialog that hosts the control with OK and Cancel. Both
 * work directly on the settings object passed in, so edits land in the caller's object. Text is
 * checked before it is stored: the host name must resolve, and port and TTL must parse as 16-bit
 * unsigned numbers. Toggling a side on commits its fields and locks them; toggling it off only
 * clears the flag and unlocks them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;


namespace __DataPipe
{
public partial class DataPipeConfigForm : Form
{
    private DataPipe_ConfigInfo tempDataPipeConfig = null;
    private UserControl_DataPipeConfig tempUserControl = null;

    /// <summary>
    /// The control gets this same settings object and no notification delegate, so toggles made in
    /// the dialog change the enable flags at once, whether the dialog then ends with OK or Cancel.
    /// </summary>
    public DataPipeConfigForm(DataPipe_ConfigInfo DataPipeConfigIn)
    {
        tempDataPipeConfig = DataPipeConfigIn;

        InitializeComponent();

        tempUserControl = new UserControl_DataPipeConfig(tempDataPipeConfig, null);
        this.Controls.Add(tempUserControl);
        tempUserControl.Dock = DockStyle.Fill;
        tempUserControl.Show();
    }
    
    /// <summary>
    /// Checks each field in turn and returns at the first bad one after a message box, leaving the
    /// dialog open and the settings unchanged; values are stored only after all five pass.
    /// </summary>
    private void button_OK_Click(object sender, EventArgs e)
    {
        IPHostEntry sendHostEntry;
        try
        {
            // Resolution here serves as a check: any exception, such as an unknown host, stops the
            // OK path.
            sendHostEntry = Dns.GetHostEntry(tempUserControl.textBox_SendIPAddress.Text);
        }
        catch (Exception)
        {
            MessageBox.Show("Cannot Resolve Send IP Address/Hostname", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
            return;
        }
        ushort sendPort;
        // Parsing as ushort limits ports to 0–65535, so "70000", "-1" or empty text are rejected,
        // while 0 is accepted.
        if (ushort.TryParse( tempUserControl.textBox_SendPort.Text, out sendPort) == false)
        {
            MessageBox.Show("Invalid Send Port", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
            return;
        }
        ushort sendTTL;
        // The TTL goes through the same 0–65535 parse before it is stored in the sender's int
        // field.
        if (ushort.TryParse(tempUserControl.textBox_SendTTL.Text, out sendTTL) == false)
        {
            MessageBox.Show("Invalid Send TTL", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
            return;
        }

        IPHostEntry receiveHostEntry;
        try
        {
            receiveHostEntry = Dns.GetHostEntry(tempUserControl.textBox_ReceiveIPAddress.Text);
        }
        catch (Exception)
        {
            MessageBox.Show("Cannot Resolve Receive IP Address/Hostname", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
            return;
        }
        ushort receivePort;
        if (ushort.TryParse( tempUserControl.textBox_ReceivePort.Text, out receivePort) == false)
        {
            MessageBox.Show("Invalid Receive Port", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
            return;
        }
      
        // The text is stored as typed, not the resolved address; the sender and receiver
        // constructors resolve it again.
        tempDataPipeConfig.SenderInfo.TargetIPAddress = tempUserControl.textBox_SendIPAddress.Text;
        tempDataPipeConfig.SenderInfo.TargetPort = sendPort;
        tempDataPipeConfig.SenderInfo.PacketTTL = sendTTL;
        
        tempDataPipeConfig.ReceiverInfo.TargetIPAddress = tempUserControl.textBox_ReceiveIPAddress.Text;
        tempDataPipeConfig.ReceiverInfo.TargetPort = receivePort;

        // Setting DialogResult makes ShowDialog return OK, which ShowConfigDialog turns into true.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void button_Cancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }
}

/// <summary>
/// Called with no arguments after an enable flag changes, so the owner can act on the new settings.
/// </summary>
public delegate void UpdateNotificationDelegate();

public partial class UserControl_DataPipeConfig : UserControl
{
    private DataPipe_ConfigInfo CurrentDataPipeConfig;
  

    /// <summary>
    /// Null when hosted in the config dialog, so each call is guarded.
    /// </summary>
    private UpdateNotificationDelegate CurrentUpdateNotificationDelegate = null;
    public UserControl_DataPipeConfig(DataPipe_ConfigInfo ConfigInfoIn, UpdateNotificationDelegate UpdateDelegate)
    {
        InitializeComponent();
        UpdateDataPipeConfig(ConfigInfoIn, UpdateDelegate);
    }
    /// <summary>
    /// Points the control at a settings object and optional delegate, fills the text boxes from it,
    /// then sets button colours and field locks to match both enable flags; it can be called again
    /// to show another settings object.
    /// </summary>
    public void UpdateDataPipeConfig(DataPipe_ConfigInfo ConfigInfoIn, UpdateNotificationDelegate UpdateDelegate)
    {
        this.CurrentDataPipeConfig = ConfigInfoIn;
        this.CurrentUpdateNotificationDelegate = UpdateDelegate;

        textBox_SendIPAddress.Text = CurrentDataPipeConfig.SenderInfo.TargetIPAddress;
        textBox_SendPort.Text      = CurrentDataPipeConfig.SenderInfo.TargetPort.ToString();
        textBox_SendTTL.Text       = CurrentDataPipeConfig.SenderInfo.PacketTTL.ToString();

        textBox_ReceiveIPAddress.Text = CurrentDataPipeConfig.ReceiverInfo.TargetIPAddress;
        textBox_ReceivePort.Text      = CurrentDataPipeConfig.ReceiverInfo.TargetPort.ToString();

        UpdateSendInfo();
        UpdateReceiveInfo();
    }

    /// <summary>
    /// When the side is off, the fields are checked and stored before the flag flips on, and any
    /// failure returns with the flag still off; when it is on, the flag simply flips off and the
    /// stored values stay.
    /// </summary>
    private void button_SendEnableDisable_Click(object sender, EventArgs e)
    {
        if (CurrentDataPipeConfig.bSendEnabled == false)
        {
            IPHostEntry sendHostEntry;
            try
            {
                sendHostEntry = Dns.GetHostEntry(textBox_SendIPAddress.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot Resolve Send IP Address/Hostname", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            ushort sendPort;
            if (ushort.TryParse(textBox_SendPort.Text, out sendPort) == false)
            {
                MessageBox.Show("Invalid Send Port", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            ushort sendTTL;
            if (ushort.TryParse(textBox_SendTTL.Text, out sendTTL) == false)
            {
                MessageBox.Show("Invalid Send TTL", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            CurrentDataPipeConfig.SenderInfo.TargetIPAddress = textBox_SendIPAddress.Text;
            CurrentDataPipeConfig.SenderInfo.TargetPort = sendPort;
            CurrentDataPipeConfig.SenderInfo.PacketTTL = sendTTL;
        }

        // Button look and field locks are refreshed before the delegate runs, so the owner sees
        // the control already in its new state.
        CurrentDataPipeConfig.bSendEnabled = !CurrentDataPipeConfig.bSendEnabled;
        UpdateSendInfo();

        if (CurrentUpdateNotificationDelegate != null)
            CurrentUpdateNotificationDelegate();
    }
    private void button_ReceiveEnableDisable_Click(object sender, EventArgs e)
    {
        if (CurrentDataPipeConfig.bReceiveEnabled == false)
        {
            IPHostEntry receiveHostEntry;
            try
            {
                receiveHostEntry = Dns.GetHostEntry(textBox_ReceiveIPAddress.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot Resolve Receive IP Address/Hostname", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            ushort receivePort;
            if (ushort.TryParse(textBox_ReceivePort.Text, out receivePort) == false)
            {
                MessageBox.Show("Invalid Receive Port", "Config Value Error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            CurrentDataPipeConfig.ReceiverInfo.TargetIPAddress = textBox_ReceiveIPAddress.Text;
            CurrentDataPipeConfig.ReceiverInfo.TargetPort = receivePort;
        }

        CurrentDataPipeConfig.bReceiveEnabled = !CurrentDataPipeConfig.bReceiveEnabled;
        UpdateReceiveInfo();

        if (CurrentUpdateNotificationDelegate != null)
            CurrentUpdateNotificationDelegate();
    }   

    /// <summary>
    /// While a side is enabled its fields are disabled, so the text shown stays equal to the values
    /// committed when it was enabled.
    /// </summary>
    private void UpdateSendInfo()
    {
        if (CurrentDataPipeConfig.bSendEnabled == true)
        {
            button_SendEnableDisable.BackColor = Color.PaleGreen;
            button_SendEnableDisable.Text = "Disable";
            textBox_SendIPAddress.Enabled = false;
            textBox_SendPort.Enabled = false;
            textBox_SendTTL.Enabled = false;
        }
        else
        {
            button_SendEnableDisable.BackColor = Color.PaleVioletRed;
            button_SendEnableDisable.Text = "Enable";
            textBox_SendIPAddress.Enabled = true;
            textBox_SendPort.Enabled = true;
            textBox_SendTTL.Enabled = true;
        }
    }
    private void UpdateReceiveInfo()
    {
        if (CurrentDataPipeConfig.bReceiveEnabled == true)
        {
            button_ReceiveEnableDisable.BackColor = Color.PaleGreen;
            button_ReceiveEnableDisable.Text = "Disable";
            textBox_ReceiveIPAddress.Enabled = false;
            textBox_ReceivePort.Enabled = false;
        }
        else
        {
            button_ReceiveEnableDisable.BackColor = Color.PaleVioletRed;
            button_ReceiveEnableDisable.Text = "Enable";
            textBox_ReceiveIPAddress.Enabled = true;
            textBox_ReceivePort.Enabled = true;
        }
    }

}
}
